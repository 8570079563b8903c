using Dalrino.API.Services;
using Dalrino.Contracts.Load.Climatic;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Core.StructureDesign.Eurocode3;
using Xunit;

namespace Dalrino.Tests;

public class LoadsTests
{
    /// <summary>J11: a CalcProfiler handed in as ICalcProfiler times the calculation phases.</summary>
    [Fact]
    public void Calculate_TimesItsPhasesWithTheProfiler()
    {
        var profiler = new CalcProfiler();
        StructureEvaluationService.CreateDefault().Calculate(TestCases.Case(GantryType.SimpleCanopy), profiler: profiler);
        var names = profiler.Entries.Select(e => e.Name).ToList();
        Assert.Contains("API.MapInput", names);
        Assert.Contains("API.Structure.Gantry", names);
        Assert.Contains("API.Structure.OtherMembers.plates", names);
        Assert.All(profiler.Entries, e => Assert.InRange(e.ElapsedMs, 0, profiler.TotalMs));
    }

    /// <summary>J1 for each gantry type: gantry members with the input's sections and colour,
    /// cleats, purlins carrying the plate loads, roof bracing, liernes and the vertical bracing.</summary>
    [Theory]
    [InlineData(GantryType.SimpleCanopy, FoundationType.Fixed, 3, 0)]
    [InlineData(GantryType.DoubleCanopy, FoundationType.Fixed, 4, 0)]
    [InlineData(GantryType.Building1, FoundationType.Palee, 3, 6)]
    [InlineData(GantryType.Butterfly, FoundationType.Fixed, 5, 0)]
    [InlineData(GantryType.Building2S1, FoundationType.CroixDeSaintAndre, 5, 4)]
    public void Calculate_BuildsEveryMemberOfTheGantryType(GantryType type, FoundationType foundation, int framePerGantry, int vertical)
    {
        var ui = TestCases.Case(type, foundation);
        var roofing = (RoofingInput)ui.Roofing;
        var gantry = ui.GantryCollection.Gantries[0];
        int plates = roofing.Plates.Count, purlins = 5 * plates;

        var result = StructureEvaluationService.CreateDefault().Calculate(ui);
        var members = result.GantryMembers;

        // 2 spans: 3 gantry lines, each with its frame members and one cleat per purlin.
        for (int g = 0; g < 3; g++)
        {
            var frame = members.Where(m => m.GantryIndex == g && m.MemberType != null).ToList();
            Assert.Equal(framePerGantry, frame.Count);
            foreach (var m in frame)
            {
                Assert.Equal(gantry.MembersSections[m.MemberType!.Value].Section.Name, m.Member.PointsData[0].Geometry.Name);
                Assert.Equal(gantry.ColorRgb, m.ColorRgb);
            }
            Assert.Equal(purlins, members.Count(m => m.GantryIndex == g && m.MemberType == null));
        }
        var purlinMembers = members.Where(m => m.MemberType == GantryMemberType.Purlin).ToList();
        Assert.Equal(purlins, purlinMembers.Count);
        Assert.All(purlinMembers, p => Assert.Contains(p.Member.Forces, f => f.Kind == ForceKind.Snow));
        Assert.All(purlinMembers, p => Assert.Contains(p.Member.Forces, f => f.Kind == ForceKind.Wind));
        Assert.All(purlinMembers, p => Assert.Contains(p.Member.Forces, f => f.Kind == ForceKind.SnowAccidental));
        // 4 purlin gaps: two bracing panels of 4 diagonals per plate.
        Assert.Equal(8 * plates, members.Count(m => m.MemberType == GantryMemberType.Bracing));
        Assert.Contains(members, m => m.MemberType == GantryMemberType.lierneDeToiture);
        Assert.Equal(vertical, members.Count(m => m.GantryIndex < 0 && m.MemberType == null
            && (m.Member.Name is "Poteau" or "Poutre" || m.Member.Name == "Bracing")));
        Assert.Equal(plates, result.RoofPlatePoints.Length);
        Assert.Equal(roofing.GetTotalLength(), result.RoofPlatePoints[0][1].X, 9);
    }

    /// <summary>J1: a one-slope plate with unequal cantilever integrations stays a rectangle Slope wide.</summary>
    [Fact]
    public void Calculate_OneSlopePlateIsSlopeWideWithUnequalCantilevers()
    {
        var ui = TestCases.Case(GantryType.SimpleCanopy);
        ((RoofingInput)ui.Roofing).Plates[0].CantileverIntegrationSystemLeft = 0.2;
        var p = StructureEvaluationService.CreateDefault().Calculate(ui).RoofPlatePoints[0];
        Assert.Equal(6, Math.Sqrt(Math.Pow(p[0].Y - p[3].Y, 2) + Math.Pow(p[0].Z - p[3].Z, 2)), 9);
    }

    /// <summary>J3: the evaluated case meshes into one structure where both ends of every member
    /// sit on a node shared with another member or on a support.</summary>
    [Theory]
    [InlineData(GantryType.SimpleCanopy, FoundationType.Fixed)]
    [InlineData(GantryType.Building1, FoundationType.Palee)]
    [InlineData(GantryType.Butterfly, FoundationType.Fixed)]
    [InlineData(GantryType.Building2S1, FoundationType.CroixDeSaintAndre)]
    public void BuildStructure_LeavesNoMemberHangingFree(GantryType type, FoundationType foundation)
    {
        var service = StructureEvaluationService.CreateDefault();
        var structure = service.BuildStructure(service.Calculate(TestCases.Case(type, foundation)), 400);
        var (points, conflicts, warnings) = structure.AnalyseAssemblyPoints();
        Assert.NotEmpty(points);
        Assert.Empty(conflicts);
        Assert.Empty(warnings);

        var members = structure.FiniteElementMembers;
        var use = members.SelectMany(m => m.NodeIds.Distinct()).GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
        foreach (var m in members)
            foreach (var (node, eps) in new[] { (m.NodeIds[0], 0.0), (m.NodeIds[^1], 1.0) })
                Assert.True(use[node] > 1 || m.Supports.Any(s => s.Position == eps), $"{m.Member.Name} free at {eps}");
        // One connected structure: grow from the first member through shared nodes.
        var reached = new HashSet<int>(members[0].NodeIds);
        var joined = new HashSet<FiniteElementMember> { members[0] };
        for (bool grew = true; grew;)
        {
            grew = false;
            foreach (var m in members.Where(m => !joined.Contains(m) && m.NodeIds.Any(reached.Contains)).ToList())
            { joined.Add(m); reached.UnionWith(m.NodeIds); grew = true; }
        }
        Assert.Equal(members.Count, joined.Count);
    }

    /// <summary>EN 1991-1-3 NA region B2 at 400 m; EN 1991-1-4 NA region 2, z = 5 m.</summary>
    [Fact]
    public void Calculate_GivesSnowAndWindOfTheStandards()
    {
        var result = StructureEvaluationService.CreateDefault().Calculate(TestCases.Case(GantryType.SimpleCanopy));

        // sk,200 = 0.55 kN/m², Δs = 0.400 - 0.20 = 0.20 kN/m², sAd = 1.35 kN/m², Ce = 1.
        Assert.Equal(550, result.SnowChar.CharacteristicSnow, 6);
        Assert.Equal(200, result.SnowChar.AltitudeAddedSnow, 6);
        Assert.Equal(1350, result.SnowChar.AccidentelSnow, 6);
        Assert.Equal(1.0, result.SnowChar.ExpositionCoefficient);
        // vb = 24 m/s. Category II: kr = 0.19, cr = 0.19 ln(5/0.05) = 0.87498, vm = 21.000 m/s,
        // kI = 1 - 2e-4 (log 0.05 + 3)^6 = 0.99519, Iv = 0.21610, qp = (1 + 7 Iv) ½ 1.225 vm² = 678.69 Pa.
        Assert.Equal(678.69, result.WindChar.WindCharRight.PeakPressure, 1);
        // Category IIIb (z0 = 0.5, zmin = 9 > 5): kr = 0.22323, cr = 0.64522, vm = 15.485, Iv = 0.31923: 475.08 Pa.
        Assert.Equal(475.08, result.WindChar.WindCharLeft.PeakPressure, 1);
        // Table 7.6 at 10°, zone A: downward 1.2, uplift -1.5 at φ = 0 (right face), -1.8 at φ = 0.5
        // (left face); stored along the plate's upward normal, so with the sign changed.
        Assert.Equal(-1.2, result.WindCoef.CoefficientCollaspingRight.CoefficientA, 9);
        Assert.Equal(1.5, result.WindCoef.CoefficientLiftingRight.CoefficientA, 9);
        Assert.Equal(1.8, result.WindCoef.CoefficientLiftingLeft.CoefficientA, 9);
    }

    /// <summary>The line loads of the purlins of one plate add up to the area load on the plate width.</summary>
    [Fact]
    public void PurlinLineLoads_AddUpToThePlateLoad()
    {
        const RugosityCategory II = RugosityCategory.CategoryII;
        var ui = TestCases.Case(GantryType.SimpleCanopy);
        var roofing = (RoofingInput)ui.Roofing;
        var quarters = new WindInputQuarters(new(II, 0, 0), new(II, 180, 0), new(II, 90, 0), new(II, 270, 0));
        var snow = new SnowCharacteristics(new SnowInput { area = "B2", altitude = 400 });
        var wind = new WindCharacteristics(new WindInputProject(), quarters);
        var plate = new RoofingDirector().Build(roofing, snow, wind, quarters, 200, 0.5).Single();
        var loads = plate.GetForcesOnPurlin(0.5);
        double Sum((ForceKind, int) key) => loads.Sum(p => p[key][0].Item2.Fz);
        double width = 6, cos = Math.Cos(10 * Math.PI / 180);

        Assert.Equal(5, loads.Count);
        Assert.Equal(-200 * width, Sum((ForceKind.Permanent, 0)), 6);
        // (sk + Δs) μ1 Ce cos α per metre of slope: 750 · 0.8 · 1 · cos 10°.
        Assert.Equal(-750 * 0.8 * cos * width, Sum((ForceKind.Snow, 1)), 6);
        // Downward wind on the right face (Table 7.6, 10°): C 1.6 → A 1.2 over 0.9 of the width,
        // B 2.4 on the last tenth: mean 1.5, normal to the plate, vertical part cos α.
        Assert.Equal(-wind.WindCharRight.PeakPressure * 1.5 * width * cos, Sum((ForceKind.Wind, 1)), 0);
    }

    /// <summary>Sway frame column (ENV 1993-1-1 Annex E): fixed base 1 to pinned base 2 under a stiff beam.</summary>
    [Fact]
    public void BucklingGantry_Beta()
    {
        var column = SteelSection.GetByTypeAndName("I,H", "HEA200");
        var beam = SteelSection.GetByTypeAndName("I,H", "IPE300");
        var steel = SteelMaterial.GetByNameAndStandard("S235", "EN 1993-1-1");
        double Beta(BucklingMemberConfig baseCfg, double beamLength) => new BucklingGantry(BucklingGantryBuilder.Create(
            (column, steel, 4.0, baseCfg, Axis.X), null, null, null, (beam, steel, beamLength, BucklingMemberConfig.Auto, Axis.X))).Beta;

        Assert.Equal(1.0, Beta(BucklingMemberConfig.NcrChacificationLength, 1e-6), 3);
        Assert.Equal(2.0, Beta(BucklingMemberConfig.Auto, 1e-6), 3);
        // η2 = (3692/4) / (3692/4 + 1.5 · 8356/6) = 0.3064: β = √((1 - 0.2η2) / (1 - 0.8η2)) = 1.115.
        Assert.Equal(1.115, Beta(BucklingMemberConfig.NcrChacificationLength, 6), 3);
    }
}
