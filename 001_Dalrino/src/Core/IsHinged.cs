namespace Dalrino.Core;

/// <summary>Released end actions of a hinge, in the member's local axes (true = released).</summary>
public readonly record struct IsHinged(bool RotationY, bool RotationZ, bool Torsion, bool Warping);
