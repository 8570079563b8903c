/*
 * Builds the small evaluation inputs the tests share. Case assembles the roofing, its bracing, a
 * single gantry from Gantry, and the snow, wind and permanent loads. Gantry picks the input class
 * for each gantry type and puts the CHS brace section on its brace members.
 */
using Dalrino.Contracts.Load.Climatic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Tests;

/// <summary>
/// Small evaluation cases: two spans (5 m, 6 m) with 1 m cantilevers, plates 6 m along the slope
/// with 0.5 m cantilever integrations and 5 purlins, liernes and overlaps, height 4 m, snow region
/// B2 at 400 m, wind region 2 at z = 5 m.
/// </summary>
public static class TestCases
{
    /// <summary>Gantry of each type, its braces in CHS 114.3x5 S355 (stable in second order).</summary>
    public static IGantryInput Gantry(GantryType type)
    {
        // Any type outside the five listed throws ArgumentOutOfRangeException, so Case accepts
        // only these gantry types.
        IGantryInput gantry = type switch
        {
            GantryType.SimpleCanopy => new SimpleCanopyGantryInput { FootingDepth = 1, BraceShift = 1.5, IsLeftBrace = true, HeightBraceColumn = 2.5 },
            GantryType.DoubleCanopy => new DoubleCanpyGantryInput { FootingDepth = 1, ShiftLeftBrace = 1, ShiftRightBrace = 1, HeightBraceColumn = 2.5 },
            GantryType.Building1 => new Building1GantryInput { DepthColumnLeft = 0.5, DepthColumnRight = 0.5, ColumnHeadShiftLeft = 0.3, ColumnHeadShiftRight = 0.3 },
            GantryType.Butterfly => new ButterflyCanopyGantryInput { FootingDepth = 1, BraceShiftLeft = 1.5, BraceShiftRight = 1.5, HeightBraceColumn = 3 },
            GantryType.Building2S1 => new Building2S1GantryInput { FootingDepthLeft = 0.5, FootingDepthRight = 0.5, BraceShiftLeft = 1, BraceShiftRight = 1, HeightBraceColumnLeft = 1.8, HeightBraceColumnRight = 1.8 },
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };
        var sections = gantry.MembersSections.ToDictionary(k => k.Key, k => k.Value);
        // ToList snapshots the matching keys first, because assigning into the dictionary while
        // enumerating its Keys would throw InvalidOperationException.
        foreach (var key in sections.Keys.Where(k => k is GantryMemberType.Brace or GantryMemberType.BraceLeft or GantryMemberType.BraceRight).ToList())
            sections[key] = new MemberSectionInput(new MaterialItem { Name = "S355", Standard = "EN 1993-1-1" }, new SectionItem { Name = "CHS 114.3x5", ProfileType = "CHS" });
        gantry.SetMembers(sections);
        return gantry;
    }

    /// <summary>Butterfly and Building 2S1 get two plates (valley -10°, ridge +15°), the others one plate at 10°.</summary>
    public static StructureEvaluationInputUI Case(GantryType type, FoundationType foundation = FoundationType.Fixed)
    {
        // Butterfly gives 2 plates at -10°, Building2S1 2 plates at 15°, and every other type 1
        // plate at 10°.
        int plates = type is GantryType.Butterfly or GantryType.Building2S1 ? 2 : 1;
        double angle = type == GantryType.Butterfly ? -10 : plates == 2 ? 15 : 10;
        var roofing = new RoofingInput { Spans = [5, 6], CantileverLeft = 1, CantileverRight = 1, ReferenceHeight = 4 };
        for (int i = 0; i < plates; i++)
        {
            roofing.Plates.Add(new PlateInput { Angle = angle, Slope = 6, CantileverIntegrationSystemLeft = 0.5, CantileverIntegrationSystemRight = 0.5, NumberPurlin = 5 });
            // One purlin input is added with each plate in the same pass, so both lists keep the
            // same count.
            roofing.PurlinInputs.Add(new PurlinInput { NumberLiernes = [1, 2], Overlaps = [new(), new() { Before = 0.4, After = 0.4 }, new()] });
        }
        var bracing = roofing.Contreventement;
        bracing.FoundationType = foundation;
        // Only the first bracing object is configured. Fixed foundations add no vertical bracing,
        // which matches the zero vertical members the tests expect for them.
        bracing.Objects[0].IndexCBV = 1;
        if (foundation == FoundationType.CroixDeSaintAndre) bracing.Objects[0].VerticalBracings.Add(new ContreventementCroix());
        if (foundation == FoundationType.Palee) bracing.Objects[0].VerticalBracings.Add(new ContreventementPaleeCadre());
        var ui = new StructureEvaluationInputUI { Roofing = roofing };
        ui.GantryCollection.Gantries.Add(Gantry(type));
        ui.SnowInput.area = "B2";
        ui.SnowInput.altitude = 400;
        ui.WindInput.area = 2;
        ui.WindInput.heightZ = 5;
        // Only the left quarter is overridden, to category IIIb with 0.5. The tests then expect a
        // lower left peak pressure than right.
        ui.WindInputQuarters.QuarterLeft = new WindInputQuarterUI(1, RugosityCategory.CategoryIIIb, 0.5);
        ui.PermanentLoad.Roofing = 150;
        // The two permanent loads total 150 + 50 = 200, the per-metre value the purlin test sums
        // over the 6 m width.
        ui.PermanentLoad.Security = 50;
        return ui;
    }
}
