using Dalrino.API.Services;
using Dalrino.Contracts.Interfaces;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign;
using Dalrino.Core.StructureDesign.Eurocode3;
using MemberFamily = Dalrino.Core.StructureDesign.MemberFamily;
using Xunit;

namespace Dalrino.Tests;

public class DesignTests
{
    static readonly List<SteelSection> Ipes = new[] { "IPE200", "IPE220", "IPE240", "IPE270", "IPE300", "IPE330", "IPE360", "IPE400" }
        .Select(n => SteelSection.GetByTypeAndName("I,H", n)).ToList();

    /// <summary>IPE300 member, 5 m, uniform My; with sag, one SLS combination with that mid-span deflection (local z).</summary>
    static MemberFamily Family(double my, double sag = 0)
    {
        var fe = Eurocode3Tests.Fe(Eurocode3Tests.Ipe300, Eurocode3Tests.Steel(), _ => new(0, 0, 0, 0, my, 0));
        SlsMemberContext? sls = null;
        if (sag > 0)
        {
            fe.SlsCombinations.Add("SLS");
            fe.Displacements["SLS"] = fe.AllEpsilons.ToDictionary(e => e.Epsilon,
                e => new MemberDisplacement(0, 0, -4 * sag * e.Epsilon * (1 - e.Epsilon), 0, 0, 0, 0, 0, 0));
            sls = new SlsMemberContext { Z = new SlsAxisContext([new IntervalDisplacements { Start = 0, End = 1, Length = 5, IsStartFixed = true, IsEndFixed = true }], 200, true) };
        }
        return new MemberFamily
        {
            Members = [fe.Member], FeMembers = [fe], Material = Eurocode3Tests.Steel(),
            UlsContext = Eurocode3Tests.Ctx(LateralBucklingType.NotConcerned), SlsContext = sls, Candidates = Ipes
        };
    }

    [Fact]
    public void DesignAllFamilies_LightestPassing_HeaviestWhenNonePasses_NullForVoid()
    {
        var voidFe = Eurocode3Tests.Fe(Eurocode3Tests.Ipe300, Eurocode3Tests.Steel(), _ => default);
        var families = new[] { MemberFamily.Void([voidFe.Member], []), Family(-100e3), Family(-50e3, sag: 0.0375), Family(-1000e3) };
        var r = SteelDesignService.DesignAllFamilies(families, new SteelResistanceCoefficient(), 10, 10, 0.5);

        Assert.Equal(4, r.Families.Count);
        Assert.Null(r.Families[0].Section);
        // Wpl,y ≥ 100 kN·m / 235 MPa = 425.5 cm³: IPE240 (366.6) fails, IPE270 (484.0) passes.
        Assert.Equal("IPE270", r.Families[1].Section!.Name);
        // ULS alone passes with IPE200; SLS: L/200 ratio 1.5 on IPE300 needs Iy ≥ 1.5·8356 = 12534 cm⁴:
        // IPE330 (11770) fails, IPE360 (16270) passes.
        Assert.Equal("IPE360", r.Families[2].Section!.Name);
        // 1000 kN·m exceeds every candidate: the heaviest is kept.
        Assert.Equal("IPE400", r.Families[3].Section!.Name);
        // The forces and sections of the analysis are untouched.
        Assert.Equal("IPE300", families[1].FeMembers[0].AllEpsilons[3].Geometry.Name);
    }

    /// <summary>
    /// The analysed section bounds the choice, else DesignAndVerify swung between two sections round after round:
    /// a lighter but stiffer candidate (IPE300, IPE330 under HEB180) would draw more force than the analysis gave it,
    /// and a passing analysed section (HEB160) is not traded for a heavier one because a candidate between them
    /// (IPE330) fails: once IPE and HEB are mixed the ratios are not monotonic in weight.
    /// </summary>
    [Fact]
    public void DesignAllFamilies_NoLighterStifferCandidate_PassingAnalysedSectionBoundsTheSearch()
    {
        static SteelSection S(string name) => SteelSection.GetByTypeAndName("I,H", name);
        static MemberFamily F(string analysed, InternalForces f, params string[] candidates)
        {
            var fe = Eurocode3Tests.Fe(S(analysed), Eurocode3Tests.Steel(), _ => f);
            return new MemberFamily { Members = [fe.Member], FeMembers = [fe], Material = Eurocode3Tests.Steel(),
                UlsContext = Eurocode3Tests.Ctx(LateralBucklingType.NotConcerned), Candidates = candidates.Select(S).ToList() };
        }
        var r = SteelDesignService.DesignAllFamilies([
            // My = 110 kN·m against Wpl,y·fy = 147.7 (IPE300), 83.2 (HEB160), 113.1 (HEB180) kN·m.
            F("HEB180", new(0, 0, 0, 0, -110e3, 0), "IPE300", "HEB160", "HEB180", "IPE330", "IPE360"),
            // Mz = 38 kN·m against Wpl,z·fy = 40.0 (HEB160), 36.1 (IPE330), 54.3 (HEB180) kN·m.
            F("HEB160", new(0, 0, 0, 0, 0, 38e3), "HEB160", "IPE330", "HEB180")], new SteelResistanceCoefficient(), 10, 10, 0.5);
        Assert.Equal(["HEB180", "HEB160"], r.Families.Select(f => f.Section!.Name));
    }

    /// <summary>
    /// Simple canopy with every I,H member under-sized (IPE80) or over-sized (HEB500, all HEA excluded):
    /// the loop ends with passing sections, larger resp. lighter ones, after at least two rounds.
    /// </summary>
    [Theory]
    [InlineData("IPE80", false)]
    [InlineData("HEB500", true)]
    public void J4_DesignAndVerify_EndsWithPassingSections(string start, bool excludeHea)
    {
        var ui = TestCases.Case(GantryType.SimpleCanopy);
        var g = ui.GantryCollection.Gantries[0];
        g.SetMembers(g.MembersSections.ToDictionary(kv => kv.Key, kv => kv.Value.Section.ProfileType != "I,H" ? kv.Value
            : new MemberSectionInput(kv.Value.Material, new SectionItem { ProfileType = "I,H", Name = start })));
        if (excludeHea) ui.ProjectSettings.ExcludedSections.AddRange(SteelSection.LoadFromCsv().Where(s => s.Name.StartsWith("HEA")).Select(s => s.Name));

        var (_, members, _, rounds) = StructureEvaluationService.CreateDefault().DesignAndVerify(ui, 400);

        Assert.InRange(rounds, 2, 5);
        var designed = members.Where(m => m.MemberType != null && m.GantryIndex >= 0).ToList();
        Assert.NotEmpty(designed);
        Assert.All(designed, m => Assert.InRange(m.GetGoverningUlsVerification().Ratio, 0, 1));
        Assert.All(designed, m => Assert.InRange(m.GetGoverningSlsVerification().Ratio, 0, 1));
        double startArea = SteelSection.GetByTypeAndName("I,H", start).A;
        foreach (var section in designed.Select(m => m.Member.PointsData[0].Geometry).Where(s => s.ProfileType == "I,H"))
        {
            Assert.True(excludeHea ? section.A < startArea : section.A > startArea, section.Name);
            Assert.False(excludeHea && section.Name.StartsWith("HEA"), section.Name);
        }
    }

    sealed class Repository : ISteelRepository
    {
        public Task<IReadOnlyList<SteelSection>> GetAllSectionsAsync() => Task.FromResult(SteelSection.LoadFromCsv());
    }

    [Fact]
    public async Task J6_InitializeExcludedSections_FromRepositoryAndPredicate()
    {
        var settings = new ProjectSettingsUI { ExcludedSections = ["old"] };
        await StructureEvaluationService.InitializeExcludedSectionsAsync(settings, new Repository(), s => s.ProfileType == "RHS");
        Assert.Equal(SteelSection.LoadFromCsv().Where(s => s.ProfileType == "RHS").Select(s => s.Name), settings.ExcludedSections);
    }
}
