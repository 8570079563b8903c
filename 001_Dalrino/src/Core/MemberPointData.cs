using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core;

/// <summary>A point of the member axis at Epsilon (fraction 0..1 of the length) with the section
/// and material there; both are interpolated between points.</summary>
public class MemberPointData(double epsilon, Point point, IGeometry geometry, IMaterial material)
{
    public double Epsilon { get; } = epsilon;
    public Point Point { get; } = point;
    public IGeometry Geometry { get; set; } = geometry;
    public IMaterial Material { get; } = material;
}
