namespace Dalrino.Core;

/// <summary>Degrees of freedom of a support in the global axes (true = released, false = held).</summary>
public class DegreesOfFreedom
{
    public bool IsTranslationXReleased { get; set; }
    public bool IsTranslationYReleased { get; set; }
    public bool IsTranslationZReleased { get; set; }
    public bool IsRotationXReleased { get; set; }
    public bool IsRotationYReleased { get; set; }
    public bool IsRotationZReleased { get; set; }
    /// <summary>Warping is held in the solve whatever this flag says (St Venant torsion).</summary>
    public bool IsWarpingReleased { get; set; }

    public DegreesOfFreedom() { }

    public DegreesOfFreedom(bool tx, bool ty, bool tz, bool rx, bool ry, bool rz, bool warping)
    {
        IsTranslationXReleased = tx; IsTranslationYReleased = ty; IsTranslationZReleased = tz;
        IsRotationXReleased = rx; IsRotationYReleased = ry; IsRotationZReleased = rz;
        IsWarpingReleased = warping;
    }

    /// <summary>Released flags in the solver order ux, uy, uz, rx, ry, rz.</summary>
    internal bool[] ToArray() => [IsTranslationXReleased, IsTranslationYReleased, IsTranslationZReleased,
        IsRotationXReleased, IsRotationYReleased, IsRotationZReleased];
}
