/*
 * Geometry and material objects that report "NULL" for every text property and zero for every
 * number, so callers can hold one instead of a null reference. Clone and Interpolate return fresh
 * empty instances and ignore their arguments.
 */
namespace Dalrino.Contracts.SectionParameter;

public class NullGeometry : IGeometry
{
    public string Name => "NULL";
    public string ProfileType => "NULL";
    public string MaterialType => "NULL";
    public double A => 0;
    public double A_y => 0;
    public double A_z => 0;
    public double I_y => 0;
    public double I_z => 0;
    public double I_t => 0;
    public double I_w => 0;

    public IGeometry Clone()
    {
        return new NullGeometry();
    }

    public IGeometry Interpolate(IGeometry geometry, double ratio)
    {
        return new NullGeometry();
    }
}

public class NullMaterial : IMaterial
{
    public string Name => "NULL";
    public double E => 0;
    public double G => 0;
    public double Rho => 0;
    public double Alpha => 0;

    public IMaterial Clone()
    {
        return new NullMaterial();
    }
}
