/*
 * Wraps a section so that each area and inertia it reports is the base value times Factor, while
 * name and types pass through; Member.GetInterpolatedGeometry builds one for a non-steel section
 * over a MultiplierChar span.
 */
using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core;

/// <summary>A section whose properties are k times those of <see cref="Base"/> (k sections side by side).</summary>
public sealed class MultipliedGeometry(IGeometry baseGeometry, double factor) : IGeometry
{
    public IGeometry Base { get; } = baseGeometry;
    public double Factor { get; } = factor;
    public string Name => Base.Name;
    public string ProfileType => Base.ProfileType;
    public string MaterialType => Base.MaterialType;
    public double A => Factor * Base.A;
    public double A_y => Factor * Base.A_y;
    public double A_z => Factor * Base.A_z;
    public double I_y => Factor * Base.I_y;
    public double I_z => Factor * Base.I_z;
    public double I_t => Factor * Base.I_t;
    public double I_w => Factor * Base.I_w;
    public IGeometry Clone() => new MultipliedGeometry(Base.Clone(), Factor);
    /// <summary>
    /// Interpolates the two bases and keeps this factor; a MultipliedGeometry on the other side
    /// gives only its base, not its factor.
    /// </summary>
    public IGeometry Interpolate(IGeometry other, double t)
        => new MultipliedGeometry(Base.Interpolate(other is MultipliedGeometry m ? m.Base : other, t), Factor);
}
