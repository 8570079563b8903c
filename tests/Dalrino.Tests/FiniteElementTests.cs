using Dalrino.Contracts.Loading;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Core;
using Dalrino.Core.FiniteElement.Structure;
using Xunit;

namespace Dalrino.Tests;

public class FiniteElementTests
{
    // IPE 300-like section built from its plates; steel E = 210 GPa.
    static readonly SteelSection Ipe = new CustomIPEGeometry().CreateFromDimensions(0.3, 0.15, 0.0107, 0.0071, 0.015);
    static readonly SteelMaterial S235 = new("S235", "EN 1993-1-1", 235e6, 360e6);
    const double E = 210e9;
    static readonly MemberDirector Director = new();

    static DegreesOfFreedom Fixed => new();
    // translations held, rotations free except torsion when holdTorsion
    static DegreesOfFreedom Pinned(bool holdTorsion = true, bool holdX = true) => new(!holdX, false, false, !holdTorsion, true, true, false);

    static Member Bar(Point a, Point b, params Characteristic[] chars)
    {
        var m = new Member();
        Director.SetName(m, "bar");
        Director.SetPointsDataLinear(m, a, b, Ipe, S235);
        Director.SetCharacteristics(m, chars);
        return m;
    }

    static ForceValue F(double fx, double fy, double fz) => new(fx, fy, fz, 0, 0, 0, 0);
    static GlobalLinearForce Uniform(ForceKind kind, ForceValue v) => new(kind, 1, [(0, v), (1, v)]);
    // a point load P at the member end, spread over the last 1/1000 of the length
    static GlobalLinearForce TipLoad(double length, ForceValue p) => new(ForceKind.Wind, 1, [(0.999, (1000 / length) * p), (1, (1000 / length) * p)]);

    static FiniteElementStructure Solve(double mesh, bool secondOrder, params Member[] members)
    {
        var s = new FiniteElementStructure(members.Select(m => new FiniteElementMember(m)).ToList(), BuildingUse.NormalBatiment, 200);
        s.Prepare(mesh);
        s.Compute(secondOrder);
        return s;
    }

    static void Near(double expected, double actual, double relTol = 1e-3)
        => Assert.True(Math.Abs(actual - expected) <= relTol * Math.Abs(expected) + 1e-12, $"expected {expected}, got {actual}");

    [Fact]
    public void Cantilever_column_under_tip_load_gives_PL3_over_3EI_and_base_moment_PL()
    {
        const double L = 3, P = 10e3;
        // Rolled a quarter turn like the gantry columns: a load along global Y then bends about the strong axis y;
        // vertical x = +Z has y = −Y, z = +X, and the roll gives z' = sinρ·y + cosρ·z = −Y.
        var col = Bar(new(0, 0, 0), new(0, 0, L), new SupportChar(0, Fixed));
        Director.SetRoll(col, Math.PI / 2);
        Director.AddForce(col, TipLoad(L, F(0, P, 0)));
        var s = Solve(0.5, false, col);
        var fe = s.FiniteElementMembers[0];
        Assert.Contains("SLS W1", fe.SlsCombinations);
        Near(-P * L * L * L / (3 * E * Ipe.I_y), fe.Displacements["SLS W1"][1].Uz, 2e-3);  // PL³/3EI along −z'
        Near(P * L, Math.Abs(fe.InternalForces["SLS W1"][0].My), 2e-3);                    // PL
        Near(1.5 * P * L, Math.Abs(fe.InternalForces["ULS 1.5W1"][0].My), 2e-3);             // γQ = 1.5
    }

    [Fact]
    public void Simply_supported_beam_under_uniform_load_gives_5qL4_over_384EI_and_qL2_over_8()
    {
        const double L = 6, q = 5e3;
        var beam = Bar(new(0, 0, 0), new(L, 0, 0), new SupportChar(0, Pinned()), new SupportChar(1, Pinned(holdTorsion: false, holdX: false)));
        Director.AddForce(beam, Uniform(ForceKind.Snow, F(0, 0, -q)));
        var fe = Solve(0.5, false, beam).FiniteElementMembers[0];
        Near(-5 * q * Math.Pow(L, 4) / (384 * E * Ipe.I_y), fe.Displacements["SLS S1"][0.5].GlobalUz);
        Near(-5 * q * Math.Pow(L, 4) / (384 * E * Ipe.I_y), fe.Displacements["SLS S1"][0.5].Uz);
        // sagging: tension on the −z side, My < 0 in the face convention
        Near(-q * L * L / 8, fe.InternalForces["SLS S1"][0.5].My);
        Near(q * L / 2, Math.Abs(fe.InternalForces["SLS S1"][0].Vz));
    }

    [Fact]
    public void Two_members_are_joined_only_through_merged_assembly_points()
    {
        const double H = 3, q = 2e3;
        // The beam starts 0.4 mm from the column top (< 1 mm), both ends are assembly points.
        var col = Bar(new(0, 0, 0), new(0, 0, H), new SupportChar(0, Fixed), new AssemblyChar(1));
        var beam = Bar(new(0, 0.0004, H), new(0, 4.0004, H), new AssemblyChar(0));
        Director.AddForce(beam, Uniform(ForceKind.Snow, F(0, 0, -q)));
        var s = Solve(0.5, false, col, beam);
        var (points, conflicts, _) = s.AnalyseAssemblyPoints();
        Assert.Single(points);
        Assert.Empty(conflicts);
        var foot = s.FiniteElementMembers[0].InternalForces["SLS S1"][0];
        Near(-q * 4, foot.N);                                                         // the beam's load, in compression
        Near(q * 4 * 4 / 2, Math.Abs(foot.Mz), 2e-3);                                 // qL²/2 carried to the foot

        // 2 mm apart: not merged, the beam hangs free.
        var beam2 = Bar(new(0, 0.002, H), new(0, 4.002, H), new AssemblyChar(0));
        Director.AddForce(beam2, Uniform(ForceKind.Snow, F(0, 0, -q)));
        var free = new FiniteElementStructure([new(Bar(new(0, 0, 0), new(0, 0, H), new SupportChar(0, Fixed), new AssemblyChar(1))), new(beam2)], BuildingUse.NormalBatiment, 0);
        free.Prepare(0.5);
        Assert.Single(free.AnalyseAssemblyPoints().Warnings);
        Assert.Throws<InvalidOperationException>(() => free.Compute());
    }

    [Fact]
    public void Hinge_releases_the_moment_at_that_member_end_only()
    {
        const double L = 4, q = 3e3;
        // Cantilever 0..4 fixed at 0; second beam 4..8 hinged at its start, on a roller at 8.
        var b1 = Bar(new(0, 0, 0), new(L, 0, 0), new SupportChar(0, Fixed), new AssemblyChar(1));
        var b2 = Bar(new(L, 0, 0), new(2 * L, 0, 0), new AssemblyChar(0),
            new HingeChar(new IsHinged(true, true, false, false), 0, Direction.Positive),
            new SupportChar(1, Pinned(holdTorsion: false, holdX: false)));
        Director.AddForce(b2, Uniform(ForceKind.Snow, F(0, 0, -q)));
        var s = Solve(0.5, false, b1, b2);
        var f1 = s.FiniteElementMembers[0].InternalForces["SLS S1"];
        var f2 = s.FiniteElementMembers[1].InternalForces["SLS S1"];
        Assert.True(Math.Abs(f2[0].My) < 1e-6 * q * L * L);            // released at the hinge
        Assert.True(Math.Abs(f1[1].My) < 1e-6 * q * L * L);            // so nothing passes to b1's end
        Near(q * L * L / 8, Math.Abs(f2[0.5].My));                       // b2 simply supported
        Near(q * L / 2 * L, Math.Abs(f1[0].My));                         // b1 carries the hinge shear qL/2
        // hinged on both sides, no member holds the node's rotation: it is held (unloaded), same result
        Director.AddCharacteristic(b1, new HingeChar(new IsHinged(true, true, false, false), 1, Direction.Negative));
        Near(q * L / 2 * L, Math.Abs(Solve(0.5, false, b1, b2).FiniteElementMembers[0].InternalForces["SLS S1"][0].My));
    }

    [Fact]
    public void Own_weight_reaches_the_supports_as_rho_A_g_L()
    {
        const double L = 5;
        var beam = Bar(new(0, 0, 0), new(L, 0, 0), new SupportChar(0, Pinned()), new SupportChar(1, Pinned(holdTorsion: false, holdX: false)));
        Director.AddForce(beam, new OwnWeight());
        var f = Solve(0.5, false, beam).FiniteElementMembers[0].InternalForces;
        double w = S235.Rho * Ipe.A * 9.81 * L;
        Near(w, Math.Abs(f["SLS G"][0].Vz) + Math.Abs(f["SLS G"][1].Vz));      // the two end shears
        Near(1.35 * w, Math.Abs(f["ULS 1.35G"][0].Vz) + Math.Abs(f["ULS 1.35G"][1].Vz));
    }

    [Fact]
    public void Local_linear_force_turns_with_the_member()
    {
        const double L = 4, q = 1e3, a = Math.PI / 6;
        double c = Math.Cos(a), sn = Math.Sin(a);
        // Member rising at 30° in the Y-Z plane; its local z is (0, −sin a, cos a).
        // in-plane rotation (about X) free; ry, rz held at the start stop the spin about the axis
        var m = Bar(new(0, 0, 0), new(0, L * c, L * sn), new SupportChar(0, new(false, false, false, true, false, false, false)),
            new SupportChar(1, Pinned(holdTorsion: false)));
        Director.AddForce(m, new LocalLinearForce(ForceKind.Wind, 3, [(0, F(0, 0, -q)), (1, F(0, 0, -q))]));
        var f = Solve(0.5, false, m).FiniteElementMembers[0].InternalForces["SLS W3"];
        // the load stays across the member: no axial force (a global (0, 0, −q) would give ±q·L·sin a/2 at the ends)
        Assert.True(Math.Abs(f[0].N) < 1e-6 * q * L);
        Near(q * L / 2, Math.Abs(f[0].Vz));
        Near(q * L * L / 8, Math.Abs(f[0.5].My));
    }

    [Fact]
    public void Second_order_amplifies_the_sway_by_about_one_over_one_minus_N_over_Ncr()
    {
        const double L = 3, Hx = 1e3;
        // Not rolled: the sway along Y bends the weak axis z, the lowest critical load.
        var col = Bar(new(0, 0, 0), new(0, 0, L), new SupportChar(0, Fixed));
        double ncr = Math.PI * Math.PI * E * Ipe.I_z / (4 * L * L);       // cantilever, Lcr = 2L
        Director.AddForce(col, TipLoad(L, F(0, Hx, -0.3 * ncr)));
        var s = Solve(0.25, false, col);
        double first = s.FiniteElementMembers[0].Displacements["SLS W1"][1].GlobalUy;
        s.Compute(isSecondOrder: true);
        double second = s.FiniteElementMembers[0].Displacements["SLS W1"][1].GlobalUy;
        // exact 3(tan kL − kL)/(kL)³ = 1.4228 for N = 0.3 Ncr, close to 1/(1 − 0.3) = 1.4286
        Near(1 / (1 - 0.3), second / first, 0.01);
        Near(0.3 * ncr, -s.FiniteElementMembers[0].InternalForces["SLS W1"][0.5].N, 1e-3);
        // beyond Ncr the second order has no equilibrium: rejected, not answered
        var over = Bar(new(0, 0, 0), new(0, 0, L), new SupportChar(0, Fixed));
        Director.AddForce(over, TipLoad(L, F(0, Hx, -1.2 * ncr)));
        var so = Solve(0.25, false, over);
        Assert.Contains("unstable", Assert.Throws<InvalidOperationException>(() => so.Compute(isSecondOrder: true)).Message);
    }

    [Fact]
    public void Unsupported_or_mechanism_structure_is_rejected()
    {
        var loose = Bar(new(0, 0, 0), new(5, 0, 0));
        Director.AddForce(loose, new OwnWeight());
        var ex = Assert.Throws<InvalidOperationException>(() => Solve(0.5, false, loose));
        Assert.Contains("mechanism", ex.Message);
        // a skew beam on two ball joints spins freely about its axis: a roundoff pivot, not a zero one
        var spin = Bar(new(0, 0, 0), new(3, 4, 1), new SupportChar(0, Pinned(holdTorsion: false)), new SupportChar(1, Pinned(holdTorsion: false)));
        Director.AddForce(spin, Uniform(ForceKind.Snow, F(0, 0, -1e3)));
        Assert.Throws<InvalidOperationException>(() => Solve(0.5, false, spin));
    }

    [Fact]
    public void Plate_strip_gives_continuous_beam_reactions_for_given_forces()
    {
        const double L = 4, q = 1e3;
        // The strip on three purlins as LoadingPlateWidthMemberBuilder sets its supports.
        var strip = Bar(new(0, 0, 0), new(0, L, 0));
        Director.SetCharacteristics(strip, new LoadingPlateWidthMemberBuilder().AllSupportWidthPurlin([0, 0.5, 1]));
        var fe = new FiniteElementMember(strip);
        fe.Compute(0.5);
        var r = fe.GetSupportReactions([Uniform(ForceKind.Snow, F(0, 0, -q))]);
        double l = L / 2;                                                 // two equal spans: 3ql/8, 10ql/8, 3ql/8
        Near(3 * q * l / 8, r[0].Fz);
        Near(10 * q * l / 8, r[1].Fz);
        Near(3 * q * l / 8, r[2].Fz);
    }
    [Fact]
    public void Combinations_follow_EN1990_with_psi_from_altitude_and_favourable_G()
    {
        const double L = 5;
        FiniteElementMember Run(double altitude)
        {
            var beam = Bar(new(0, 0, 0), new(L, 0, 0), new SupportChar(0, Pinned()), new SupportChar(1, Pinned(holdTorsion: false, holdX: false)));
            Director.AddForce(beam, new OwnWeight());
            Director.AddForce(beam, Uniform(ForceKind.Snow, F(0, 0, -1000)));
            Director.AddForce(beam, Uniform(ForceKind.SnowAccidental, F(0, 0, -3000)));
            Director.AddForce(beam, new LocalLinearForce(ForceKind.Wind, 1, [(0, F(0, 0, 2000)), (1, F(0, 0, 2000))])); // uplift
            var s = new FiniteElementStructure([new(beam)], BuildingUse.NormalBatiment, altitude);
            s.Prepare(0.5); s.Compute();
            return s.FiniteElementMembers[0];
        }
        var low = Run(200);
        // γG = 1.0 whenever the variable actions lift (1.5·2000 − 1.5·1000·ψ… > 0); ψ0 snow 0.5, wind 0.6
        Assert.Equal(new[] { "ULS 1.35G", "ULS 1.35G+1.5S1", "ULS G+1.5S1+0.9W1", "ULS G+1.5W1", "ULS G+1.5W1+0.75S1" }, low.UlsCombinations);
        Assert.Equal(new[] { "ACC G+Ad1" }, low.AccidentalCombinations);
        Assert.Equal(new[] { "SLS G", "SLS G+S1", "SLS G+S1+0.6W1", "SLS G+W1", "SLS G+W1+0.5S1" }, low.SlsCombinations);
        Assert.Contains("ULS G+1.5W1+1.05S1", Run(1200).UlsCombinations);                           // ψ0 = 0.7 above 1000 m
        double w = S235.Rho * Ipe.A * 9.81;
        var m = low.InternalForces;
        Near(-(1.35 * w + 1.5 * 1000) * L * L / 8, m["ULS 1.35G+1.5S1"][0.5].My);
        Near(-(w - 1.5 * 2000 + 0.75 * 1000) * L * L / 8, m["ULS G+1.5W1+0.75S1"][0.5].My);
        Near(-(w + 3000) * L * L / 8, m["ACC G+Ad1"][0.5].My);
    }

    [Fact]
    public void Haunch_deepens_and_multiplier_doubles_the_section()
    {
        const double L = 4, q = 5e3;
        // haunch over the first quarter, H doubled at the end 0
        var m = Bar(new(0, 0, 0), new(L, 0, 0), new HaunchChar(0.25, 0, 1.0, true));
        var fe = new FiniteElementMember(m);
        fe.Mesh(0.5);
        var h = fe.AllEpsilons.ToDictionary(e => e.Epsilon, e => ((SteelSection)e.Geometry).H);
        Near(0.6, h[0]); Near(0.45, h[0.125]); Near(0.3, h[0.25]); Near(0.3, h[1]);

        // lapped over the whole span: twice the stiffness, half the deflection of 5qL⁴/384EI
        var beam = Bar(new(0, 0, 0), new(L, 0, 0), new SupportChar(0, Pinned()), new SupportChar(1, Pinned(holdTorsion: false, holdX: false)),
            new MultiplierChar(2, 0, 1));
        Director.AddForce(beam, Uniform(ForceKind.Snow, F(0, 0, -q)));
        var d = Solve(0.5, false, beam).FiniteElementMembers[0].Displacements["SLS S1"][0.5];
        Near(-5 * q * Math.Pow(L, 4) / (384 * E * 2 * Ipe.I_y), d.GlobalUz);
    }
}
