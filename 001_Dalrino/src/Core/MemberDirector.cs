using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core;

/// <summary>Builds members step by step. Stateless: one instance may serve every member.</summary>
public class MemberDirector
{
    public void SetName(Member member, string name) => member.Name = name;

    /// <summary>
    /// Straight member from start (0) to end (1) with one section and material. addNodes makes both
    /// ends assembly nodes; interpolate lets the sections vary linearly between the point data.
    /// </summary>
    public void SetPointsDataLinear(Member member, Point start, Point end, IGeometry geometry, IMaterial material,
        bool addNodes = false, bool interpolate = true)
        => SetPointsDataMutlilinear(member, new Dictionary<double, Point> { [0] = start, [1] = end }, geometry, material, addNodes, interpolate);

    /// <summary>Polyline member through the points keyed by their position (fraction 0..1 of the length).</summary>
    public void SetPointsDataMutlilinear(Member member, Dictionary<double, Point> points, IGeometry geometry, IMaterial material,
        bool addNodes = false, bool interpolate = true)
    {
        member.PointsData.Clear();
        foreach (var kv in points.OrderBy(p => p.Key))
            member.PointsData.Add(new MemberPointData(kv.Key, kv.Value, geometry, material));
        member.AddNodes = addNodes;
        member.InterpolateSections = interpolate;
    }

    public void SetCharacteristics(Member member, IEnumerable<Characteristic> characteristics)
    {
        member.Characteristics.Clear();
        member.Characteristics.AddRange(characteristics);
    }

    public void AddCharacteristic(Member member, Characteristic characteristic) => member.Characteristics.Add(characteristic);

    /// <summary>Fixed points of the y axis (axisY true) or of the z axis (false).</summary>
    public void SetFixedPoint(Member member, double[] fixedPoints, bool axisY)
    {
        if (axisY) member.FixedPointsY = fixedPoints ?? [];
        else member.FixedPointsZ = fixedPoints ?? [];
    }

    public void SetForces(Member member, IEnumerable<Force> forces)
    {
        member.Forces.Clear();
        member.Forces.AddRange(forces);
    }

    public void AddForce(Member member, Force force) => member.Forces.Add(force);

    /// <summary>Roll of the section about the member axis (rad).</summary>
    public void SetRoll(Member member, double roll) => member.Roll = roll;
}
