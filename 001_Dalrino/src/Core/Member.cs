using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core;

/// <summary>
/// A member of the model: its axis (a polyline through the point data, positions are fractions of
/// the developed length), sections and materials per point, characteristics, fixed points, forces
/// and roll. Built through <see cref="MemberDirector"/>.
/// </summary>
public class Member
{
    public string Name { get; set; } = "";
    public List<MemberPointData> PointsData { get; } = [];
    public List<Characteristic> Characteristics { get; } = [];
    public List<Force> Forces { get; } = [];
    /// <summary>Restraint positions for the y and z axes (buckling and serviceability intervals).</summary>
    public double[] FixedPointsY { get; set; } = [];
    public double[] FixedPointsZ { get; set; } = [];
    /// <summary>Roll of the section about its axis (rad).</summary>
    internal double Roll { get; set; }
    /// <summary>Every point-data position is also an assembly node (SetPointsData*'s addNodes).</summary>
    internal bool AddNodes { get; set; }
    /// <summary>Sections vary linearly between point data (otherwise each segment keeps its start section).</summary>
    internal bool InterpolateSections { get; set; } = true;
    /// <summary>
    /// Small fraction of the length used by loads to turn a step into a steep ramp (0.2 ± Offset).
    /// Set when the member is meshed: a thousandth of the mesh element.
    /// </summary>
    public double Offset { get; set; } = 1e-4;

    /// <summary>Material of the first point.</summary>
    public IMaterial Material => PointsData.Count > 0 ? PointsData[0].Material : null;

    public double GetMemberLength()
    {
        double l = 0;
        for (int i = 1; i < PointsData.Count; i++) l += PointsData[i - 1].Point.DistanceTo(PointsData[i].Point);
        return l;
    }

    /// <summary>Index i of the segment [PointsData[i], PointsData[i+1]] holding eps, and the local ratio.</summary>
    private (int i, double t) Locate(double eps)
    {
        int n = PointsData.Count;
        if (n < 2) return (0, 0);
        for (int i = 0; i < n - 1; i++)
        {
            double a = PointsData[i].Epsilon, b = PointsData[i + 1].Epsilon;
            if (eps <= b || i == n - 2)
                return (i, b > a ? Math.Clamp((eps - a) / (b - a), 0, 1) : 0);
        }
        return (n - 2, 1);
    }

    public Point GetPoint(double eps)
    {
        if (PointsData.Count == 1) return PointsData[0].Point;
        var (i, t) = Locate(eps);
        return PointsData[i].Point.Interpolate(PointsData[i + 1].Point, t);
    }

    /// <summary>
    /// Section at eps: interpolated between the point data, deepened over a haunch
    /// (CustomIPEGeometry.GetGeometry) and multiplied over a MultiplierChar span.
    /// </summary>
    public IGeometry GetInterpolatedGeometry(double eps)
    {
        IGeometry g;
        if (PointsData.Count == 1) g = PointsData[0].Geometry;
        else
        {
            var (i, t) = Locate(eps);
            IGeometry a = PointsData[i].Geometry, b = PointsData[i + 1].Geometry;
            g = ReferenceEquals(a, b) || !InterpolateSections || t <= 0 ? a : t >= 1 ? b : a.Interpolate(b, t);
        }
        double ratio = 0;
        foreach (var h in Characteristics.OfType<HaunchChar>()) ratio = Math.Max(ratio, h.RatioAt(eps));
        if (ratio > 0 && g is SteelSection s) g = new CustomIPEGeometry().GetGeometry(s, ratio);
        double k = 1;
        foreach (var m in Characteristics.OfType<MultiplierChar>())
            if (eps >= m.Start - 1e-12 && eps <= m.End + 1e-12) k *= m.Multiplier;
        if (k == 1) return g;
        // k sections side by side: every area, inertia and modulus times k, the dimensions unchanged
        return g is SteelSection ss
            ? new SteelSection(ss.ProfileType, ss.Name, ss.H, ss.B, ss.T_w, ss.T_f, ss.R_1, ss.R_2, k * ss.A, k * ss.A_y, k * ss.A_z,
                k * ss.I_y, k * ss.I_z, k * ss.I_t, k * ss.I_w, k * ss.Wel_y, k * ss.Wel_z, k * ss.Wpl_y, k * ss.Wpl_z, ss.Y_s, ss.Z_s)
            : new MultipliedGeometry(g, k);
    }

    internal IMaterial GetInterpolatedMaterial(double eps)
    {
        if (PointsData.Count == 1) return PointsData[0].Material;
        var (i, t) = Locate(eps);
        return t >= 1 ? PointsData[i + 1].Material : PointsData[i].Material;
    }
}
