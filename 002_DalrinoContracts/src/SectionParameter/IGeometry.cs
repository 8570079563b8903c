namespace Dalrino.Contracts.SectionParameter;

/// <summary>
/// Cross-section of a member, SI units (m, m², m⁴, m⁶). y is the strong axis, z the weak axis.
/// </summary>
public interface IGeometry
{
    string Name { get; }
    string ProfileType { get; }
    string MaterialType { get; }
    double A { get; }
    /// <summary>Shear area for a shear force along y (flanges) and along z (web).</summary>
    double A_y { get; }
    double A_z { get; }
    double I_y { get; }
    double I_z { get; }
    double I_t { get; }
    double I_w { get; }

    IGeometry Clone();
    /// <summary>t = 0 gives this geometry, t = 1 the other one.</summary>
    IGeometry Interpolate(IGeometry other, double t);
}
