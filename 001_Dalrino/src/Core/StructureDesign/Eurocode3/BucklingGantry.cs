namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Effective-length ratio β = l/L of the member in slot 1 of a sway frame (ENV 1993-1-1 Annex E):
/// at each end η = Kc / (Kc + Σ k·EI/L) over the members framing in, and
/// β = √[(1 - 0.2(η1+η2) - 0.12η1η2) / (1 - 0.8(η1+η2) + 0.6η1η2)].
/// A fixed base with an infinitely stiff beam gives 1, a pinned base with it 2.
/// </summary>
public sealed class BucklingGantry
{
    public BucklingGantry(BucklingGantryBuilder builder)
    {
        var m = builder.Member;
        double kc = Stiffness(m);
        double eta1 = Distribution(kc, builder.Start, m.Config), eta2 = Distribution(kc, builder.End, m.Config);
        double s = eta1 + eta2, p = eta1 * eta2;
        // A pinned end facing a member of no stiffness is a mechanism: β is capped near 5.3.
        Beta = Math.Sqrt((1 - 0.2 * s - 0.12 * p) / Math.Max(1 - 0.8 * s + 0.6 * p, 0.01));
    }

    public double Beta { get; }

    private static double Stiffness((Contracts.SectionParameter.IGeometry Geometry, Contracts.SectionParameter.IMaterial Material, double Length, BucklingMemberConfig Config, Axis Axis) m)
        => m.Material.E * (m.Axis == Axis.X ? m.Geometry.I_y : m.Geometry.I_z) / m.Length;

    private static double Distribution(double kc, List<(Contracts.SectionParameter.IGeometry Geometry, Contracts.SectionParameter.IMaterial Material, double Length, BucklingMemberConfig Config, Axis Axis)> framing, BucklingMemberConfig own)
    {
        if (framing.Count == 0)
            return own is BucklingMemberConfig.Auto or BucklingMemberConfig.Encastree ? 1 : 0;
        double sum = framing.Sum(f => FarEndFactor(f.Config) * Stiffness(f));
        return kc / (kc + sum);
    }

    private static double FarEndFactor(BucklingMemberConfig config) => config switch
    {
        BucklingMemberConfig.NcrChacificationLength or BucklingMemberConfig.BiAppuiee => 1.0,
        BucklingMemberConfig.Encastree => 0.5,
        _ => 1.5
    };
}
