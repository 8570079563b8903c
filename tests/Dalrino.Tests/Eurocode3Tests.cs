using Dalrino.API.Services;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;
using Xunit;

namespace Dalrino.Tests;

/// <summary>
/// EN 1993-1-1 checks against hand-computed values for IPE300 (A 53.81 cm², Iy 8356 cm⁴,
/// Iz 603.8 cm⁴, It 20.12 cm⁴, Iw 125.9e3 cm⁶, Wpl,y 628.4 cm³, Av,z 25.68 cm²), E 210 GPa,
/// G 81 GPa, γM = 1.0. Forces are written straight into a FiniteElementMember (no solve).
/// </summary>
public class Eurocode3Tests
{
    internal static readonly SteelSection Ipe300 = SteelSection.GetByTypeAndName("I,H", "IPE300");
    internal static SteelMaterial Steel(string grade = "S235") => SteelMaterial.GetByNameAndStandard(grade, "EN 1993-1-1");
    const double Npl = 1264535, Mply = 147674; // A·fy, Wpl,y·fy (S235)

    /// <summary>A 5 m member along X with the given forces at 11 positions (uniform unless f depends on x).</summary>
    internal static FiniteElementMember Fe(SteelSection s, SteelMaterial m, Func<double, InternalForces> f, string comb = "ULS", bool sls = false)
    {
        var member = new Member();
        new MemberDirector().SetPointsDataLinear(member, new Point(0, 0, 0), new Point(5, 0, 0), s, m);
        var fe = new FiniteElementMember(member);
        var forces = new Dictionary<double, InternalForces>();
        for (int i = 0; i <= 10; i++)
        {
            double x = i / 10.0;
            fe.AllEpsilons.Add(new EpsilonData(x, new Point(5 * x, 0, 0), s, m));
            forces[x] = f(x);
        }
        fe.InternalForces[comb] = forces;
        (sls ? fe.SlsCombinations : fe.UlsCombinations).Add(comb);
        return fe;
    }

    internal static SteelVerificationMemberContext Ctx(LateralBucklingType ltb = LateralBucklingType.Default,
        InteractionInstabilitiesType inter = InteractionInstabilitiesType.NotConcerned, double length = 5) => new()
    {
        BucklingY = [new IntervalBuckling { K = 1, Start = 0, End = 1, Length = length }],
        BucklingZ = [new IntervalBuckling { K = 1, Start = 0, End = 1, Length = length }],
        BucklingTorsion = [new IntervalBuckling { K = 1, Start = 0, End = 1, Length = length }],
        LateralBucklingUp = [new IntervalLateralBuckling(length, 1, 0)],
        LateralBucklingDown = [new IntervalLateralBuckling(length, 1, 0)],
        IsStabilisingForce = StabilisingForceType.Neutral,
        LateralBucklingType = ltb,
        interactionInstabilityType = inter
    };

    static SteelSectionVerificationULS Verify(FiniteElementMember fe, SteelVerificationMemberContext? ctx = null, double at = 0.5)
    {
        var v = new SteelVerificationMember(new MemberParameters(fe.Member, ctx));
        v.ComputeULS(fe, new SteelResistanceCoefficient());
        return v.GetUlsVerificationAt("ULS", at);
    }

    static readonly string[] Skipped = ["mmbr_1_pgc_2", "mmbr_1_pgc_3"];

    /// <summary>Every gantry type in first order; second order (slower) on the two canopies. Angles are
    /// raised to L 120×120×12 so that no brace buckles elastically in second order.</summary>
    [Theory]
    [InlineData(GantryType.SimpleCanopy, true)]
    [InlineData(GantryType.DoubleCanopy, true)]
    [InlineData(GantryType.Building1, false)]
    [InlineData(GantryType.Butterfly, false)]
    [InlineData(GantryType.Building2S1, false)]
    public void J2_ResolveAndVerify_FirstAndSecondOrder(GantryType type, bool secondOrder)
    {
        var svc = StructureEvaluationService.CreateDefault();
        var ui = TestCases.Case(type);
        var g = ui.GantryCollection.Gantries[0];
        g.SetMembers(g.MembersSections.ToDictionary(kv => kv.Key, kv => kv.Value.Section.ProfileType != "Angle" ? kv.Value
            : new MemberSectionInput(kv.Value.Material, new SectionItem { ProfileType = "Angle", Name = "L 120×120×12" })));
        var result = svc.Calculate(ui);
        var ratios = new List<double[]>();
        foreach (var order in secondOrder ? new[] { false, true } : [false])
        {
            var (members, structure) = svc.ResolveAndVerify(result, 400, isSecondOrder: order);
            Assert.Equal(structure.FiniteElementMembers.Count(f => !Skipped.Contains(f.Member.Name)), members.Count);
            var gantry = members.Where(m => m.MemberType != null).ToList();
            Assert.NotEmpty(gantry);
            Assert.All(gantry, m => Assert.InRange(m.GetGoverningUlsVerification().Ratio, 1e-6, 1e3));
            Assert.All(gantry.Where(m => m.SLSContext != null), m => Assert.NotEmpty(m.Results.Sls));
            ratios.Add(gantry.Select(m => m.GetGoverningUlsVerification().Ratio).ToArray());
        }
        if (secondOrder) Assert.NotEqual(ratios[0], ratios[1]);
    }

    /// <summary>Butterfly beams haunched at both ends (gutters 5.5 m): the left beam's restraints mirror the
    /// right beam's, and an SLS interval held at both ends is no cantilever.</summary>
    [Fact]
    public void ButterflyHaunchedBeams_GetMirroredRestraintIntervals()
    {
        var ui = TestCases.Case(GantryType.Butterfly);
        var roofing = (RoofingInput)ui.Roofing;
        var input = (ButterflyCanopyGantryInput)ui.GantryCollection.Gantries[0];
        input.ConnectionTypeLeft = input.ConnectionTypeRight = EndConnectionType.Haunch;
        input.HaunchLengthLeft = input.HaunchLengthRight = 1.5;
        var left = new ButterflyGantryBeamLeft().GetULSContext(input, 0, roofing, 5.5).LateralBucklingDown;
        var right = new ButterflyGantryBeamRight().GetULSContext(input, 0, roofing, 5.5).LateralBucklingDown;
        Assert.Equal(right.Select(i => (i.Length, i.K)).Reverse(), left.Select(i => (i.Length, i.K)));

        var sls = new ButterflyGantryBeamLeft().GetSLSContext(input, 0, roofing, 5.5).Z!.Intervals;
        Assert.Equal([true, false], sls.Select(i => i.IsCantileverBehaviour));
    }

    /// <summary>Simple canopy: ratios rise with the roofing load and fall with a larger beam; J5 on the beam.</summary>
    [Fact]
    public void J2_RatiosFollowLoadAndSection_J5_EvaluateMaxUlsWithSection()
    {
        var svc = StructureEvaluationService.CreateDefault();
        List<GantryVerificationMember> Run(double roofing, string beam, out Dalrino.Core.FiniteElementStructure st)
        {
            var ui = TestCases.Case(GantryType.SimpleCanopy);
            ui.PermanentLoad.Roofing = roofing;
            var g = ui.GantryCollection.Gantries[0];
            var sections = g.MembersSections.ToDictionary(kv => kv.Key, kv => kv.Value);
            sections[GantryMemberType.Beam] = new MemberSectionInput(sections[GantryMemberType.Beam].Material, new SectionItem { ProfileType = "I,H", Name = beam });
            g.SetMembers(sections);
            var r = svc.ResolveAndVerify(svc.Calculate(ui), 400);
            st = r.Structure;
            return r.GantryMembers.Where(m => m.MemberType == GantryMemberType.Beam).ToList();
        }
        var baseCase = Run(150, "IPE300", out var structure);
        var heavy = Run(1500, "IPE300", out _);
        var larger = Run(150, "IPE400", out _);
        for (int i = 0; i < baseCase.Count; i++)
        {
            Assert.True(heavy[i].GetGoverningUlsVerification().Ratio > baseCase[i].GetGoverningUlsVerification().Ratio);
            Assert.True(larger[i].GetGoverningUlsVerification().Ratio < baseCase[i].GetGoverningUlsVerification().Ratio);
        }

        // J5: a lighter section gives a larger ratio, the current one the member's ULS ratio, and nothing changes.
        var beam = baseCase[0];
        var fe = structure.FiniteElementMembers.First(f => ReferenceEquals(f.Member, beam.Member));
        var material = (SteelMaterial)fe.AllEpsilons[0].Material;
        double current = StructureEvaluationService.EvaluateMaxULSWithSection(beam.Verification, fe, Ipe300, material, new SteelResistanceCoefficient());
        double lighter = StructureEvaluationService.EvaluateMaxULSWithSection(beam.Verification, fe, SteelSection.GetByTypeAndName("I,H", "IPE240"), material, new SteelResistanceCoefficient());
        Assert.True(lighter > current);
        Assert.Equal(fe.UlsCombinations.Max(c => beam.Results.Uls[c].Values.Max(v => v.Ratio)), current, 9);
        Assert.All(fe.AllEpsilons, e => Assert.Equal("IPE300", e.Geometry.Name));
        Assert.All(beam.Member.PointsData, p => Assert.Equal("IPE300", p.Geometry.Name));
    }

    [Fact]
    public void Class_FollowsTable52()
    {
        // Web c/tw = (300 - 2·10.7 - 2·15)/7.1 = 35.0: bending ≤ 72ε → 1; compression S235 33 < 35 ≤ 38 → 2;
        // S355 (ε 0.814) compression 35 > 42ε = 34.2 → 4.
        Assert.Equal(1, Verify(Fe(Ipe300, Steel(), _ => new(0, 0, 0, 0, -50e3, 0))).Class);
        Assert.Equal(2, Verify(Fe(Ipe300, Steel(), _ => new(-100e3, 0, 0, 0, 0, 0))).Class);
        Assert.Equal(4, Verify(Fe(Ipe300, Steel("S355"), _ => new(-100e3, 0, 0, 0, 0, 0))).Class);
    }

    [Fact]
    public void SectionResistances_AndInteractions()
    {
        var v = Verify(Fe(Ipe300, Steel(), _ => new(300e3, 0, 100e3, 0, -60e3, 0)));
        Assert.Equal(Npl, v.NRd, 0);
        Assert.Equal(348419, v.VzRd, 0); // Av,z·fy/√3
        Assert.Equal(Mply, v.MyRd, 0);
        Assert.Equal(300e3 / Npl, v.Ratios[UlsCriterion.Tension], 6);
        Assert.Equal(60e3 / Mply, v.Ratios[UlsCriterion.BendingY], 6);

        // 6.2.8: VEd = 0.75 Vpl → ρ = 0.25, My,V,Rd = (Wpl,y - ρ·(hw·tw)²/(4tw))·fy = 139580 N·m; (6.41) with n = 0.
        var shear = Verify(Fe(Ipe300, Steel(), _ => new(0, 0, 0.75 * 348419.34, 0, 130e3, 0)));
        Assert.Equal(Math.Pow(130e3 / 139580, 2), shear.Ratios[UlsCriterion.CombinedSection], 3);

        // 6.2.9.1: n = 0.3, a = (A - 2b·tf)/A = 0.4035, MN,y = Mpl·0.7/(1 - a/2) = 129495 N·m.
        var axial = Verify(Fe(Ipe300, Steel(), _ => new(0.3 * Npl, 0, 0, 0, 0.8 * Mply, 0)));
        Assert.Equal(0.8323, axial.Ratios[UlsCriterion.CombinedSection], 3);
    }

    [Fact]
    public void FlexuralBuckling_ChiFromTable62()
    {
        // L = 5 m: Ncr,z = π²EIz/L² = 500578 N, λ̄z = 1.5894, curve b → χz = 0.3113;
        // Ncr,y = 6927515 N, λ̄y = 0.4272, curve a → χy = 0.9455.
        var v = Verify(Fe(Ipe300, Steel(), _ => new(-100e3, 0, 0, 0, 0, 0)), Ctx());
        Assert.Equal(0.3113, v.ChiZ, 4);
        Assert.Equal(0.9455, v.ChiY, 4);
        Assert.Equal(100e3 / (0.31132 * Npl), v.Ratios[UlsCriterion.FlexuralBucklingZ], 3);
    }

    [Fact]
    public void LateralTorsionalBuckling_McrAndChiLT()
    {
        // Uniform moment, C1 = 1, k = 1, zg = 0: Mcr = π²EIz/L²·√(Iw/Iz + L²GIt/(π²EIz)) = 115685 N·m,
        // λ̄LT = √(Mpl/Mcr) = 1.1298; general case curve a → χLT = 0.5758; rolled method curve b → 0.6206.
        var fe = Fe(Ipe300, Steel(), _ => new(0, 0, 0, 0, -60e3, 0));
        var general = Verify(fe, Ctx());
        Assert.Equal(115685, general.Mcr, 0);
        Assert.Equal(0.5758, general.ChiLT, 4);
        Assert.Equal(60e3 / (0.57577 * Mply), general.Ratios[UlsCriterion.LateralTorsionalBuckling], 3);
        Assert.Equal(0.6206, Verify(fe, Ctx(LateralBucklingType.CorrectedLateralBuckling)).ChiLT, 4);
        Assert.False(Verify(fe, Ctx(LateralBucklingType.NotConcerned)).Ratios.ContainsKey(UlsCriterion.LateralTorsionalBuckling));

        // Destabilising load (zg = +h/2) with C1 = 1.13, C2 = 0.454: Mcr = 97760 N·m.
        var ctx = Ctx();
        ctx.IsStabilisingForce = StabilisingForceType.Destabilising;
        ctx.LateralBucklingUp = [new IntervalLateralBuckling(5, 1.13, 0.454)];
        Assert.Equal(97760, Verify(fe, ctx).Mcr, 0);
        // My > 0 compresses the lower flange: the Down interval (here none) applies.
        ctx.LateralBucklingDown = [];
        Assert.False(Verify(Fe(Ipe300, Steel(), _ => new(0, 0, 0, 0, 60e3, 0)), ctx).Ratios.ContainsKey(UlsCriterion.LateralTorsionalBuckling));
    }

    [Fact]
    public void Interaction_AnnexB_AndAnnexA()
    {
        // N = 200 kN, uniform My = 60 kN·m, class 1. Annex B (Table B.2): ny = 0.1673, nz = 0.5080, Cm = 1,
        // kyy = 1 + (λ̄y - 0.2)ny = 1.0380, kzy = 1 - 0.1λ̄z·nz/(CmLT - 0.25) = 0.9323:
        // (6.61) = 0.1673 + 1.0380·60/(χLT·Mpl) = 0.8998, (6.62) = 0.5080 + 0.9323·0.7057 = 1.1659.
        var fe = Fe(Ipe300, Steel(), _ => new(-200e3, 0, 0, 0, -60e3, 0));
        var b = Verify(fe, Ctx(inter: InteractionInstabilitiesType.AnnexB));
        Assert.Equal(0.8998, b.Ratios[UlsCriterion.InteractionY], 3);
        Assert.Equal(1.1659, b.Ratios[UlsCriterion.InteractionZ], 3);
        Assert.Equal(UlsCriterion.InteractionZ, b.GoverningCriterion);

        // Annex A (Tables A.1, A.2): Cmy,0 = 1.0070, Cmy = 1.0026, CmLT = 1.3830, Cyy = 0.9217, Czy = 0.6464,
        // kyy = 1.5466, kzy = 0.7881 → (6.61) = 1.2587, (6.62) = 1.0642.
        var a = Verify(fe, Ctx(inter: InteractionInstabilitiesType.AnnexA));
        Assert.Equal(1.5466, a.K.kyy, 3);
        Assert.Equal(1.2587, a.Ratios[UlsCriterion.InteractionY], 3);
        Assert.Equal(1.0642, a.Ratios[UlsCriterion.InteractionZ], 3);
        // Same peak, parabolic My (uniform load): Cmy,0 = 1 + 0.03·N/Ncr,y = 1.0009 (Table A.2) → kyy = 1.5353.
        Assert.Equal(1.5353, Verify(Fe(Ipe300, Steel(), x => new(-200e3, 0, 0, 0, -240e3 * x * (1 - x), 0)), Ctx(inter: InteractionInstabilitiesType.AnnexA)).K.kyy, 3);
        Assert.False(Verify(fe, Ctx()).Ratios.ContainsKey(UlsCriterion.InteractionY));
    }

    [Fact]
    public void Governing_PicksWorstCriterionAcrossPositionsAndAccidentalUsesGammaOne()
    {
        // Parabolic moment, max at mid-span; the shear peaks at the ends.
        var fe = Fe(Ipe300, Steel(), x => new(0, 0, 200e3 * (1 - 2 * x), 0, -4 * 75e3 * x * (1 - x), 0));
        var v = new SteelVerificationMember(new MemberParameters(fe.Member, Ctx()));
        v.ComputeULS(fe, new SteelResistanceCoefficient { GammaM0 = 1.1, GammaM1 = 1.1 });
        var g = v.GetGoverningUlsVerification();
        Assert.Equal(UlsCriterion.LateralTorsionalBuckling, g.Criterion);
        Assert.Equal(0.5, g.Position, 6);
        Assert.Equal(75e3 / (0.57577 * Mply / 1.1), g.Ratio, 3);
        var criteria = v.GetGoverningUlsCriteria();
        Assert.Equal(0.0, criteria[nameof(UlsCriterion.ShearZ)].Position, 6);
        Assert.Equal(200e3 / (348419.34 / 1.1), criteria[nameof(UlsCriterion.ShearZ)].Ratio, 4);

        fe.AccidentalCombinations.Add("ULS");
        var acc = new SteelVerificationMember(new MemberParameters(fe.Member, Ctx()));
        acc.ComputeULSAccidental(fe, new SteelResistanceCoefficient { GammaM0 = 1.1, GammaM1 = 1.1 });
        Assert.Equal(75e3 / (0.57577 * Mply), acc.GetGoverningUlsVerification().Ratio, 3);
    }

    [Fact]
    public void Sls_DeflectionAgainstSpanOverDivider_RelativeToChord()
    {
        // L = 5 m, L/200 = 25 mm. Both supports settle 10 mm; the mid-span deflection relative to the chord is
        // 24.9 mm (ratio 0.996) or 25.1 mm (1.004). The first SLS combination (G) is 10 mm of mid-span sag.
        static FiniteElementMember Sls(double sag)
        {
            var fe = Fe(Ipe300, Steel(), _ => default, "G", sls: true);
            fe.SlsCombinations.Add("G+S");
            foreach (var (c, d) in new[] { ("G", 0.010), ("G+S", sag) })
                fe.Displacements[c] = fe.AllEpsilons.ToDictionary(e => e.Epsilon,
                    e => new MemberDisplacement(0, 0, -0.010 - 4 * d * e.Epsilon * (1 - e.Epsilon), 0, 0, 0, 0, 0, 0));
            return fe;
        }
        var ctx = new SlsMemberContext
        {
            Z = new SlsAxisContext([new IntervalDisplacements { Start = 0, End = 1, Length = 5, IsStartFixed = true, IsEndFixed = true }], 200, true),
            Z3 = new SlsAxisContext([new IntervalDisplacements { Start = 0, End = 1, Length = 5, IsStartFixed = true, IsEndFixed = true }], 250, true)
        };
        foreach (var (sag, ratio) in new[] { (0.0249, 0.996), (0.0251, 1.004) })
        {
            var v = new SteelVerificationMember(new MemberParameters(Fe(Ipe300, Steel(), _ => default).Member, null, ctx));
            v.ComputeSLS(Sls(sag));
            var g = v.GetGoverningSlsVerification();
            Assert.Equal(ratio, g.Ratio, 6);
            Assert.Equal(("G+S", 0.5, "Z"), (g.Combination, g.Position, g.Axis));
            // w3 = (sag - 10 mm) against L/250 = 20 mm.
            Assert.Equal((sag - 0.010) / 0.020, v.GetSlsVerificationAt("G+S", 0.5).Z3!.Ratio, 6);
        }
        // Cantilever (only the start held): a rigid rotation of the whole member is no deflection.
        var cantilever = Fe(Ipe300, Steel(), _ => default, "G", sls: true);
        cantilever.Displacements["G"] = cantilever.AllEpsilons.ToDictionary(e => e.Epsilon, e => new MemberDisplacement(0, 0, -0.05 * 5 * e.Epsilon, 0, 0.05, 0, 0, 0, 0));
        var c = new SteelVerificationMember(new MemberParameters(cantilever.Member, null, new SlsMemberContext
        {
            Z = new SlsAxisContext([new IntervalDisplacements { Start = 0, End = 1, Length = 5, IsStartFixed = true, IsCantileverBehaviour = true }], 200, true)
        }));
        c.ComputeSLS(cantilever);
        Assert.Equal(0, c.GetGoverningSlsVerification().Ratio, 9);
    }
}
