using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core;

/// <summary>A mesh node of a member: its position (fraction 0..1), point, section and material.</summary>
public class EpsilonData(double epsilon, Point point, IGeometry geometry, IMaterial material)
{
    public double Epsilon { get; } = epsilon;
    public Point Point { get; } = point;
    public IGeometry Geometry { get; set; } = geometry;
    public IMaterial Material { get; set; } = material;
}
