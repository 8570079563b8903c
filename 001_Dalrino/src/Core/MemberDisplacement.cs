namespace Dalrino.Core;

/// <summary>Displacement of a mesh node: local translations (m) and rotations (rad), and the global translations.</summary>
public readonly record struct MemberDisplacement(double Ux, double Uy, double Uz, double Rx, double Ry, double Rz,
    double GlobalUx, double GlobalUy, double GlobalUz);
