/*
 * Defines the gantry inputs the UI edits and the checks run on them. GantryInputValidator asks
 * each gantry in a collection to validate itself against the roofing and gathers the messages.
 * SimpleCanopyGantryInput derives a column length and shift limits from the first roofing plate,
 * and its Validate compares the user's dimensions against them. PaleeCadreGantryInput keeps a
 * three-member map. Both can be cloned for another span and exposed as verification data whose
 * callbacks write back onto the instance.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.Utils;

namespace Dalrino.Contracts.UI.Gantry;

public static class GantryInputValidator
{
    /// <summary>
    /// Errors are appended gantry by gantry in collection order; an empty list means every gantry
    /// passed, which is also the result for an empty collection.
    /// </summary>
    public static IReadOnlyList<string> ValidateAll(
        GantryCollectionUI collection,
        IRoofingInput roofing)
    {
        var result = new List<string>();

        foreach (var gantry in collection.Gantries)
        {
            var validation = gantry.Validate(roofing);

            if (!validation.IsValid)
            {
                result.AddRange(validation.Errors);
            }
        }

        return result;
    }
}

/// <summary>
/// UI view-model for a single member of a gantry.
/// Carries the inputs the user picks; <see cref="ToSectionInput"/> projects
/// them into the domain <see cref="MemberSectionInput"/>.
/// </summary>
public sealed class MemberFamily
{
    public string Name { get; set; } = string.Empty;

    public MaterialItem? Material { get; set; }
    public SectionItem? Section { get; set; }

    public StabilisingForceType? StabilisingForce { get; set; }

    public LateralBucklingType? LateralBuckling { get; set; }

    public InteractionInstabilitiesType? InteractionInstabilities { get; set; }

    public string? VerificationProfileOverride { get; set; }

    public bool? IsFixedBase { get; set; }

    /// <summary>
    /// Only Material and Section are carried over, and both must be set first: the null-forgiving
    /// operators pass null to the constructor without any check.
    /// </summary>
    public MemberSectionInput ToSectionInput()
    {
        return new MemberSectionInput(Material!, Section!);
    }
}

/// <summary>
/// Gantry-déclaré portique à palée cadre rigide (gantry).
/// </summary>
[Obsolete(
    "Use ContreventementPaleeCadre inside ContreventementInput instead.")]
public sealed class PaleeCadreGantryInput : IGantryInput
{
    /// <summary>
    /// Each instance starts with its own left column, right column and beam entries; SetMembers
    /// replaces entries by key and never removes one.
    /// </summary>
    private readonly Dictionary<GantryMemberType, MemberSectionInput>
        membersData = new()
        {
            [GantryMemberType.ColumnLeft] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S355, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.HEA400, ProfileType = UiResources.Profile_HEA }),
            [GantryMemberType.ColumnRight] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S355, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.HEA400, ProfileType = UiResources.Profile_HEA }),
            [GantryMemberType.Beam] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S355, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.IPE, ProfileType = UiResources.Profile_IPE }),
        };

    public GantryType GantryKind => GantryType.PaleeCadre;
    public List<int> SpanIds { get; set; } = [];
    public int SpanIndex { get; set; } = 0;
    public uint ColorRgb { get; set; }
    public IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections => membersData;

    public void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData)
    {
        foreach (var member in membersData)
        {
            this.membersData[member.Key] = member.Value;
        }
    }

    /// <summary>
    /// The copy gets the colour and a new dictionary for the member map, but the MemberSectionInput
    /// values inside it are the same instances as in this gantry.
    /// </summary>
    public IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0)
    {
        var phCadreInput = new PaleeCadreGantryInput
        {
            SpanIndex = spanIndex,
            ColorRgb = this.ColorRgb,
        };

        phCadreInput.SetMembers(this.MembersSections.ToDictionary(
            kvp => kvp.Key,
            kvp => kvp.Value
        ));

        return phCadreInput;
    }

    /// <summary>
    /// Only the colour is exposed for editing; the member map is not part of this verification.
    /// </summary>
    public Data.Verification ToVerification()
    {
        var dataList = new List<Data.IDataType>
        {
            new Data.ColorData(ColorRgb)
                .SetName("Color")
                .SetCallback(v => ColorRgb = v),
        };

        return Data.Verification.Create(
            UiResources.GantryPaleeCadre,
            dataList,
            [],
            null);
    }
}

/// <summary>
/// Gantry-déclaré portique classique 3 barres (canopy).
/// </summary>
public sealed class SimpleCanopyGantryInput : IGantryInput
{
    /// <summary>
    /// Shared by every instance until SetMembers gives that instance a map of its own.
    /// </summary>
    private static readonly IReadOnlyDictionary<GantryMemberType, MemberSectionInput> defaultMembers =
        new Dictionary<GantryMemberType, MemberSectionInput>
        {
            [GantryMemberType.Column] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S355, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.HEA200, ProfileType = UiResources.Profile_HEA }),
            [GantryMemberType.Beam] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S355, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.IPE, ProfileType = UiResources.Profile_IPE }),
            [GantryMemberType.Brace] = new MemberSectionInput(
                new MaterialItem { Name = UiResources.S235, Standard = UiResources.Standard_NF_P22_311 },
                new SectionItem { Name = UiResources.L50X50X8, ProfileType = UiResources.Standard_L }),
        };

    public GantryType GantryKind => GantryType.SimpleCanopy;
    public List<int> SpanIds { get; set; } = [];
    public int SpanIndex { get; set; } = 0;
    public uint ColorRgb { get; set; } = 0x4FC3F7u;
    public double FootingDepth { get; set; }
    public double BraceShift { get; set; }
    public bool IsLeftBrace { get; set; } = false;
    public double HeightBraceColumn { get; set; }
    public double ShiftColumn { get; set; }
    public IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections
        => membersData ?? defaultMembers;
    /// <summary>
    /// Null until SetMembers runs; the caller's dictionary is stored as given, so later edits to it
    /// show through MembersSections.
    /// </summary>
    private Dictionary<GantryMemberType, MemberSectionInput>? membersData;

    public void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData)
    {
        this.membersData = membersData;
    }

    public IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0)
    {
        var canopyInput = new SimpleCanopyGantryInput
        {
            SpanIndex = spanIndex,
            ColorRgb = this.ColorRgb,
            FootingDepth = this.FootingDepth,
            BraceShift = this.BraceShift,
            IsLeftBrace = this.IsLeftBrace,
            HeightBraceColumn = this.HeightBraceColumn,
            ShiftColumn = this.ShiftColumn,
        };

        // The copy always gets a map of its own, even when this instance still reads the shared
        // defaults.
        canopyInput.SetMembers(this.MembersSections.ToDictionary(
            kvp => kvp.Key,
            kvp => kvp.Value
        ));

        return canopyInput;
    }

    /// <summary>
    /// Net plate length (Slope minus both cantilevers) divided by the cosine of Angle, taken in
    /// degrees. Example: Slope 10, cantilevers 1 and 1, Angle 0 gives 8; Validate halves it, so
    /// |ShiftColumn| may reach 4.
    /// </summary>
    public double getLimitShiftColumn(RoofingInput roofing)
    {
        var angleRad = roofing.Plates[0].Angle;
        return (roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight)
            / Math.Cos(angleRad.ToRadians());
    }

    /// <summary>
    /// Offset is minus half the net length times cos(Angle), plus ShiftColumn; the two heights are
    /// then reduced by tan(Angle) times that offset. Example: net 8, Angle 10°, ShiftColumn 0 gives
    /// an offset of about −3.939 and a length of ReferenceHeight + AddedHeight + 0.695; with Angle
    /// 0 the length is just the two heights.
    /// </summary>
    public double getColumnLength(RoofingInput roofing)
    {
        var angleRad = roofing.Plates[0].Angle.ToRadians();
        var calculatedColumnShift = -Math.Cos(angleRad) *
            (roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight)
            / 2 + ShiftColumn;

        return roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(angleRad) * calculatedColumnShift;
    }

    GantryValidationResult IGantryInput.Validate(IRoofingInput roofingInput)
    {
        // Roofing of any other type is not checked and counts as valid.
        if (roofingInput is not RoofingInput roofing)
        {
            return GantryValidationResult.Valid;
        }

        return Validate(roofing);
    }

    public GantryValidationResult Validate(RoofingInput roofing)
    {
        var errors = new List<string>();

        // Every value below is read from Plates[0] only, so other plates do not affect the result.
        var limitColumnShift = getLimitShiftColumn(roofing) / 2;
        var calculatedShiftColumn = ShiftColumn / Math.Cos(roofing.Plates[0].Angle.ToRadians());
        var columnLength = getColumnLength(roofing);
        // Same net length as in the helpers, used without projection for the brace-shift bound:
        // net 8, Angle 0 and ShiftColumn 1 allow BraceShift up to 5 for a left brace and 3 for a
        // right one.
        var platePorteFlechee = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;

        if (FootingDepth < 0)
        {
            errors.Add(UiResources.GantryValidationFootingDepthNegative);
        }

        // Both bounds are exclusive: a height of 0, or one equal to the column length, fails; the
        // message ends with that length to three decimals.
        if (HeightBraceColumn <= 0 || HeightBraceColumn >= columnLength)
        {
            errors.Add($"{UiResources.GantryValidationBraceHeightOutOfRange}{columnLength:F3}");
        }

        // Compares against half the net plate length plus the column shift taken along the plate,
        // towards the brace's end.
        if (BraceShift < 0 || BraceShift > platePorteFlechee / 2 + (IsLeftBrace ? calculatedShiftColumn : -calculatedShiftColumn))
        {
            errors.Add(UiResources.GantryValidationBraceShiftOutOfRange);
        }

        // Symmetric range: with a limit of 4, shifts from −4 to 4 pass, and the message repeats
        // the limit value on both sides of the separator.
        if (Math.Abs(ShiftColumn) > limitColumnShift)
        {
            errors.Add($"{UiResources.GantryValidationColumnShiftOutOfRange}{limitColumnShift:F3}{UiResources.GantryValidationColumnShiftRangeMidSeparator}{limitColumnShift:F3}");
        }

        // All failed checks are reported together instead of stopping at the first.
        return errors.Count == 0
            ? GantryValidationResult.Valid
            : GantryValidationResult.Invalid([.. errors]);
    }

    /// <summary>
    /// Each callback writes the edited value straight back to this instance, so a later Validate
    /// sees it.
    /// </summary>
    public Data.Verification ToVerification()
    {
        var dataList = new List<Data.IDataType>
        {
            new Data.ColorData(ColorRgb)
                .SetName("Color")
                .SetCallback(v => ColorRgb = v),
            new Data.LengthData(FootingDepth)
                .SetName(UiResources.GantryVerificationFootingDepth)
                .SetCallback(v => FootingDepth = v),
            new Data.LengthData(BraceShift)
                .SetName(UiResources.GantryVerificationBraceShift)
                .SetCallback(v => BraceShift = v),
            new Data.BooleanData(IsLeftBrace)
                .SetName(UiResources.GantryVerificationBraceLeft)
                .SetCallback(v => IsLeftBrace = v),
            new Data.LengthData(HeightBraceColumn)
                .SetName(UiResources.GantryVerificationBraceHeightColumn)
                .SetCallback(v => HeightBraceColumn = v),
            new Data.LengthData(ShiftColumn)
                .SetName(UiResources.GantryVerificationColumnShift)
                .SetCallback(v => ShiftColumn = v),
        };

        return Data.Verification.Create(
            UiResources.GantryCanopySimpleType,
            dataList,
            [],
            null);
    }
}
