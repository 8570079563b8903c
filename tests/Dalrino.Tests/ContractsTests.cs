/*
 * Checks the input contracts against a shared roof with a five-metre beam. A full computation case
 * must survive serialization unchanged, and gantry validation must give exact messages and bounds.
 * Verification data edits must write back to their inputs, the gantry kind text must choose the
 * class that is read, and the roofing must place gantry lines and bracing panels. Each Good*
 * factory gives a gantry that passes validation on Roofing(), so each theory changes one or two
 * fields and the outcome depends on those alone. Case() combines every gantry kind with bracing,
 * wind, snow and settings, so a round trip that dropped any of them would change the serialized
 * text.
 */
using System.ComponentModel;
using System.Text.Json;
using App.Text;
using Dalrino.API.Serialization;
using Dalrino.Contracts.Data;
using Dalrino.Contracts.Load.Climatic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Xunit;

#pragma warning disable CS0618 // PaleeCadreGantryInput is obsolete but still saved and read

namespace Dalrino.Tests;

public class ContractsTests
{
    /// <summary>
    /// All sections use the EN 1993-1-1 standard; only the grade, profile type and name vary.
    /// </summary>
    private static MemberSectionInput Section(string material, string profileType, string name)
        => new(new MaterialItem { Name = material, Standard = "EN 1993-1-1" }, new SectionItem { Name = name, ProfileType = profileType });

    /// <summary>
    /// Two plates of 10°, slope 6 with 0.5 cantilevers (beam 5), reference height 4.
    /// </summary>
    private static RoofingInput Roofing() => new()
    {
        Plates =
        [
            new PlateInput { Angle = 10, Slope = 6, CantileverIntegrationSystemLeft = 0.5, CantileverIntegrationSystemRight = 0.5, NumberPurlin = 5 },
            new PlateInput { Angle = 10, Slope = 6, CantileverIntegrationSystemLeft = 0.5, CantileverIntegrationSystemRight = 0.5, NumberPurlin = 6 },
        ],
        Spans = [5, 6, 5],
        CantileverLeft = 1,
        CantileverRight = 1.5,
        ReferenceHeight = 4,
        AddedHeight = 0,
    };

    private static SimpleCanopyGantryInput GoodSimple() => new() { FootingDepth = 1, BraceShift = 1, HeightBraceColumn = 3 };
    private static DoubleCanpyGantryInput GoodDouble() => new() { FootingDepth = 1, ShiftLeftBrace = 1, ShiftRightBrace = 1, HeightBraceColumn = 3 };
    private static Building1GantryInput GoodBuilding1() => new() { DepthColumnLeft = 1, DepthColumnRight = 1, ColumnHeadShiftLeft = 0.5, ColumnHeadShiftRight = 0.5 };
    private static ButterflyCanopyGantryInput GoodButterfly() => new() { FootingDepth = 1, HeightBraceColumn = 2, BraceShiftLeft = 1, BraceShiftRight = 1 };
    private static Building2S1GantryInput GoodBuilding2() => new()
    {
        FootingDepthLeft = 1, FootingDepthRight = 1, HeightBraceColumnLeft = 2, HeightBraceColumnRight = 2, BraceShiftLeft = 1, BraceShiftRight = 1
    };

    /// <summary>
    /// Several values differ from their defaults so the round trip can detect a field that is lost.
    /// Examples are wind area 3, height 7.5 and the left quarter's CategoryIIIb, against 2, 5 and
    /// CategoryII.
    /// </summary>
    private static StructureEvaluationInputUI Case()
    {
        var roofing = Roofing();
        roofing.PurlinInputs =
        [
            new PurlinInput { NumberLiernes = [1, 2, 1], Overlaps = [new Overlap { Before = 0.3, After = 0.6 }] },
            new PurlinInput { NumberLiernes = [0, 1, 0], ColorRgb = 0x112233 },
        ];
        roofing.Contreventement = new ContreventementInput
        {
            FoundationType = FoundationType.Palee,
            GapCleat = 0.15,
            Objects =
            [
                new ContreventementObject
                {
                    IndexCBV = 1,
                    VerticalBracings =
                    [
                        new ContreventementPaleeCadre { Beam = Section("S235", "I,H", "HEB300") },
                        new ContreventementCroix(),
                    ],
                },
            ],
        };
        var simple = GoodSimple();
        // These span ids are checked after the round trip, as is the right haunch of building2.
        simple.SpanIds = [0, 3];
        simple.SetMembers(new() { [GantryMemberType.Beam] = Section("S355", "I,H", "IPE200") });
        var building2 = GoodBuilding2();
        building2.ConnectionTypeRight = EndConnectionType.Haunch;
        building2.HaunchLengthRight = 1.2;
        // Gantry order matters: the round trip test expects the concrete types back in this order
        // and casts them by index.
        return new StructureEvaluationInputUI
        {
            Roofing = roofing,
            WindInput = new WindInputProjectUI { area = 3, heightZ = 7.5, Azimuth = 30 },
            WindInputQuarters = new WindInputQuartersUI { QuarterLeft = new WindInputQuarterUI(1, RugosityCategory.CategoryIIIb, 0.4) },
            SnowInput = new SnowInputUI { area = "C2", altitude = 450, IsProtectedFromWind = true },
            PermanentLoad = new PermanentLoadUI { Roofing = 150, Security = 50 },
            GantryCollection = new GantryCollectionUI
            {
                Gantries = [simple, GoodDouble(), GoodBuilding1(), building2, GoodButterfly(), new PaleeCadreGantryInput { SpanIndex = 2 }],
            },
            ProjectSettings = new ProjectSettingsUI { Mesh = 0.25, ExcludedSections = ["IPE80"] },
        };
    }

    // J7
    [Fact]
    public void ComputationCase_RoundTripsThroughSerializeAndSaveLoad()
    {
        // Serialize, Deserialize and Serialize again must give the same text. That holds only if
        // serialization is deterministic and no written field is lost on reading.
        string json = ComputationCaseSerializer.Serialize(Case());
        var back = ComputationCaseSerializer.Deserialize(json);

        // Equal content: what is read back writes the same text.
        Assert.Equal(json, ComputationCaseSerializer.Serialize(back));
        Assert.Equal(
            [typeof(SimpleCanopyGantryInput), typeof(DoubleCanpyGantryInput), typeof(Building1GantryInput),
             typeof(Building2S1GantryInput), typeof(ButterflyCanopyGantryInput), typeof(PaleeCadreGantryInput)],
            back.GantryCollection.Gantries.Select(g => g.GetType()));
        var simple = (SimpleCanopyGantryInput)back.GantryCollection.Gantries[0];
        Assert.Equal("IPE200", simple.MembersSections[GantryMemberType.Beam].Section.Name);
        Assert.Equal([0, 3], simple.SpanIds);
        Assert.Equal(EndConnectionType.Haunch, ((Building2S1GantryInput)back.GantryCollection.Gantries[3]).ConnectionTypeRight);
        var roofing = Assert.IsType<RoofingInput>(back.Roofing);
        Assert.Equal(2, roofing.Plates.Count);
        Assert.Equal(FoundationType.Palee, roofing.Contreventement.FoundationType);
        var bracings = roofing.Contreventement.Objects[0].VerticalBracings;
        Assert.Equal("HEB300", Assert.IsType<ContreventementPaleeCadre>(bracings[0]).Beam.Section.Name);
        Assert.IsType<ContreventementCroix>(bracings[1]);
        Assert.Equal(RugosityCategory.CategoryIIIb, back.WindInputQuarters.QuarterLeft.Rugosity);

        // A fresh subdirectory under the temp folder does not exist before Save, so Save has to
        // create it. The finally block removes it with its content even when an assertion fails.
        string path = Path.Combine(Path.GetTempPath(), "dalrino-contracts-" + Guid.NewGuid().ToString("N"), "case.json");
        try
        {
            ComputationCaseSerializer.Save(Case(), path);
            // A second Case() is built rather than reusing the first, so equal text also shows
            // that Case() yields the same content on each call.
            Assert.Equal(json, ComputationCaseSerializer.Serialize(ComputationCaseSerializer.Load(path)));
        }
        finally
        {
            Directory.Delete(Path.GetDirectoryName(path)!, true);
        }
    }

    // J8
    [Fact]
    public void ValidateAll_GoodInputsGiveNothing_BadOnesTheirMessages()
    {
        var roofing = Roofing();
        var good = new GantryCollectionUI { Gantries = [GoodSimple(), GoodDouble(), GoodBuilding1(), GoodBuilding2(), GoodButterfly()] };
        // The valid set gives an empty list. The PaleeCadre gantry is left out of both sets.
        Assert.Empty(GantryInputValidator.ValidateAll(good, roofing));

        var simple = GoodSimple();
        simple.FootingDepth = -0.5;
        simple.HeightBraceColumn = 5; // above the column top
        var building2 = GoodBuilding2();
        building2.ConnectionTypeLeft = EndConnectionType.Haunch;
        building2.HaunchLengthLeft = 6; // beam left = 6 - 0.5 = 5.5
        building2.BraceShiftRight = 0; // a zero brace shift is refused on the right as on the left
        // The valid GoodDouble between the two bad gantries adds nothing. The expected list
        // therefore goes straight from the simple canopy's two messages to building2's.
        var bad = new GantryCollectionUI { Gantries = [simple, GoodDouble(), building2] };

        // Simple canopy column: 4 - tan10° · (-cos10° · 5 / 2) = 4 + 2.5 sin10° ≈ 4.434.
        double column = 4 + 2.5 * Math.Sin(Math.PI / 18);
        Assert.Equal(
            [
                UiResources.GantryValidationFootingDepthNegative,
                UiResources.GantryValidationBraceHeightOutOfRange + column.ToString("F3"),
                StringTable.GetEntry189() + 5.5.ToString("F3") + StringTable.GetEntry187(),
                StringTable.GetEntry191() + 5.5.ToString("F3") + StringTable.GetEntry187(),
            ],
            GantryInputValidator.ValidateAll(bad, roofing));
    }

    // J9
    [Fact]
    public void ToVerification_ListsFieldsAndCallbacksWriteBack()
    {
        IGantryInput[] gantries = [GoodSimple(), GoodDouble(), GoodBuilding1(), GoodBuilding2(), GoodButterfly(), new PaleeCadreGantryInput()];
        foreach (var gantry in gantries)
        {
            var verification = gantry.ToVerification();
            Assert.False(string.IsNullOrEmpty(verification.Title));
            // Every gantry kind exposes exactly one colour field, and setting it writes ColorRgb.
            verification.Data.OfType<ColorData>().Single().SetValue(0x123456u);
            Assert.Equal(0x123456u, gantry.ColorRgb);
            // Every edited length or switch is written back: the next verification shows it.
            for (int i = 0; i < verification.Data.Count; i++)
            {
                // 0.25 + i gives each length a distinct value; booleans are flipped and other data
                // kinds are skipped. Comparing index i of a freshly built verification relies on
                // ToVerification listing its data in the same order each time.
                if (verification.Data[i] is LengthData length) length.SetValue(0.25 + i);
                else if (verification.Data[i] is BooleanData flag) flag.SetValue(!flag.Value);
                else continue;
                Assert.Equal(verification.Data[i].Value, gantry.ToVerification().Data[i].Value);
            }
        }
        var b1 = GoodBuilding1().ToVerification().Data;
        // Building1 lists eight fields, including the head shift under its UiResources label.
        Assert.Equal(8, b1.Count);
        Assert.Equal(0.5, b1.Single(d => d.Name == UiResources.Building1ColumnHeadShiftLeft).Value);

        var bracing = new ContreventementInput();
        // A new ContreventementInput already holds one object, so Objects[0] exists. The added
        // palée frame supplies ColumnA, ColumnB and Beam to the section list.
        bracing.Objects[0].VerticalBracings.Add(new ContreventementPaleeCadre());
        string? changed = null;
        // Keeps only the last property name raised. Because it is checked after all three edits,
        // the index and gap edits must not raise a different name on this object.
        bracing.PropertyChanged += (_, e) => changed = e.PropertyName;
        var data = bracing.ToVerification().Data;
        data.OfType<EnumData<FoundationType>>().Single().SetValue(FoundationType.CroixDeSaintAndre);
        data.OfType<NumberData>().Single().SetValue(2);
        data.OfType<LengthData>().Single().SetValue(0.2);
        Assert.Equal(FoundationType.CroixDeSaintAndre, bracing.FoundationType);
        Assert.Equal(nameof(ContreventementInput.FoundationType), changed);
        Assert.Equal(2, bracing.Objects[0].IndexCBV);
        Assert.Equal(0.2, bracing.GapCleat);
        // The roof bracing section comes first, then the members of the added frame in their
        // order.
        Assert.Equal([UiResources.DataRoofingBracing, "ColumnA", "ColumnB", "Beam"],
            data.OfType<MemberSectionListData>().Single().Value.Select(s => s.Name));
        // Without hinged supports only Fixed may be chosen.
        Assert.Equal([FoundationType.Fixed], bracing.ToVerification(allowHinged: false).Data.OfType<EnumData<FoundationType>>().Single().Choices);
    }

    // Validation bounds on both sides.
    [Theory]
    [InlineData(0.0, false)]
    [InlineData(0.001, true)]
    [InlineData(4.433, true)]
    [InlineData(4.435, false)]
    public void SimpleCanopy_BraceHeightMustLieStrictlyInsideTheColumn(double height, bool valid)
    {
        var simple = GoodSimple();
        simple.HeightBraceColumn = height;
        // The column is 4 + 2.5·sin10° ≈ 4.4341, so 4.433 lies inside and 4.435 outside. At the
        // bottom, 0 is refused and 0.001 accepted, so both ends are strict.
        Assert.Equal(valid, simple.Validate(Roofing()).IsValid);
    }

    /// <summary>
    /// The cases bound each shift at 0 from below and keep left + right strictly below the 5 m
    /// beam. For example, 4.99 + 0 and 3 + 1.99 pass, while 5 + 0 and 3 + 2 fail.
    /// </summary>
    [Theory]
    [InlineData(0.0, 0.0, true)]
    [InlineData(-0.01, 0.5, false)]
    [InlineData(4.99, 0.0, true)]
    [InlineData(5.0, 0.0, false)]
    [InlineData(3.0, 1.99, true)]
    [InlineData(3.0, 2.0, false)] // the right head would reach the left one
    [InlineData(0.5, -0.01, false)]
    public void Building1_ColumnHeadsStayOnTheBeamInOrder(double left, double right, bool valid)
    {
        var input = GoodBuilding1();
        input.ColumnHeadShiftLeft = left;
        input.ColumnHeadShiftRight = right;
        Assert.Equal(valid, ((IGantryInput)input).Validate(Roofing()).IsValid);
    }

    [Theory]
    [InlineData(0.0, true)]
    [InlineData(-0.01, false)]
    public void Building1_FootingDepthMayBeZeroButNotNegative(double depth, bool valid)
    {
        var input = GoodBuilding1();
        input.DepthColumnRight = depth;
        Assert.Equal(valid, input.Validate(Roofing()).IsValid);
    }

    /// <summary>
    /// Both ends are inclusive: 0 and 2.5 pass, and anything outside [0, 2.5] fails.
    /// </summary>
    [Theory]
    [InlineData(0.0, true)]      // right brace may start at the column
    [InlineData(2.5, true)]      // half the 5 m beam, ShiftColumn 0
    [InlineData(2.51, false)]
    [InlineData(-0.01, false)]
    public void DoubleCanopy_RightBraceShiftWithinHalfBeam(double shift, bool valid)
    {
        var input = GoodDouble();
        input.ShiftRightBrace = shift;
        Assert.Equal(valid, input.Validate(Roofing()).IsValid);
    }

    // The discriminator chooses the input class.
    [Fact]
    public void GantryKind_ChoosesTheClassRead()
    {
        var ui = new StructureEvaluationInputUI { GantryCollection = new() { Gantries = [new SimpleCanopyGantryInput { FootingDepth = 2.5, ColorRgb = 7 }] } };
        ui.GantryCollection.Gantries[0].SetMembers(new() { [GantryMemberType.BeamLeft] = Section("S275", "I,H", "IPE360") });
        string json = ComputationCaseSerializer.Serialize(ui);

        // Only the kind text is replaced. Fields shared by both classes (footing depth, colour,
        // member sections) are read into the butterfly class. An unknown kind text throws
        // JsonException instead of falling back to a default.
        var read = ComputationCaseSerializer.Deserialize(json.Replace("\"SimpleCanopy\"", "\"Butterfly\"")).GantryCollection.Gantries.Single();
        var butterfly = Assert.IsType<ButterflyCanopyGantryInput>(read);
        Assert.Equal(2.5, butterfly.FootingDepth);
        Assert.Equal(7u, butterfly.ColorRgb);
        // Exactly one section entry comes back: the BeamLeft set through SetMembers.
        Assert.Equal("IPE360", Assert.Single(butterfly.MembersSections).Value.Section.Name);

        Assert.Throws<JsonException>(() => ComputationCaseSerializer.Deserialize(json.Replace("\"SimpleCanopy\"", "\"DailyMaintenance\"")));
    }

    // Gantry lines and roof bracing panels, which the directors place members on.
    [Fact]
    public void Roofing_GantryLinesAndBracingPanels()
    {
        var roofing = Roofing(); // cantilevers 1 and 1.5, spans 5, 6, 5
        // Lines sit at the left cantilever plus the cumulated spans: 1, 1+5=6, 6+6=12, 12+5=17.
        // The total adds the right cantilever: 17+1.5=18.5.
        Assert.Equal([1.0, 6.0, 12.0, 17.0], Enumerable.Range(0, 4).Select(roofing.GetXPosition));
        Assert.Equal(18.5, roofing.GetTotalLength());

        // 5 purlins: 4 gaps in two panels of 2; 6 purlins: 5 gaps, the last panel takes 3.
        Assert.Equal([2, 2], roofing.Plates[0].GetSpacingPurlinBracing());
        int[] spacing = roofing.Plates[1].GetSpacingPurlinBracing();
        Assert.Equal([2, 3], spacing);
        // Panel limits are fractions of the 5 gaps: the cumulated 0, 2 and 2+3=5 over 5 give 0,
        // 0.4 and 1.0.
        Assert.Equal([0, 0.4, 1.0], roofing.Plates[1].GetEpsilonBracing(spacing));
        // Two purlins leave one gap and so one panel of 1.
        Assert.Equal([1], new PlateInput { NumberPurlin = 2 }.GetSpacingPurlinBracing());
    }
}
