using App.Text;
using Dalrino.Contracts.Data;

namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Building with one slope on two columns. The beam runs along the net plate length (slope minus
/// both cantilevers); each column head sits on it at its head shift from the beam end on its side.
/// </summary>
public sealed class Building1GantryInput : IGantryInput
{
    /// <summary>
    /// Shared by all instances while no sections are set; CloneForSpan copies it.
    /// </summary>
    private static readonly IReadOnlyDictionary<GantryMemberType, MemberSectionInput> defaultData = new Dictionary<GantryMemberType, MemberSectionInput>
    {
        [GantryMemberType.Column] = new(
            new MaterialItem { Name = StringTable.GetEntry117(), Standard = StringTable.GetEntry76() },
            new SectionItem { Name = StringTable.GetEntry181(), ProfileType = StringTable.GetEntry119() }),
        [GantryMemberType.ColumnRight] = new(
            new MaterialItem { Name = StringTable.GetEntry117(), Standard = StringTable.GetEntry76() },
            new SectionItem { Name = StringTable.GetEntry181(), ProfileType = StringTable.GetEntry119() }),
        [GantryMemberType.Beam] = new(
            new MaterialItem { Name = StringTable.GetEntry117(), Standard = StringTable.GetEntry76() },
            new SectionItem { Name = StringTable.GetEntry120(), ProfileType = StringTable.GetEntry121() }),
    };

    public GantryType GantryKind => GantryType.Building1;
    public List<int> SpanIds { get; set; } = [];
    public int SpanIndex { get; set; }
    public uint ColorRgb { get; set; } = 0x4FC3F7;

    /// <summary>
    /// Buried length of each column below the ground (Z = 0), in metres.
    /// </summary>
    public double DepthColumnLeft { get; set; }
    public double DepthColumnRight { get; set; }

    /// <summary>
    /// Distance along the beam from its high (left) end, or its low (right) end, to the column
    /// head, in metres.
    /// </summary>
    public double ColumnHeadShiftLeft { get; set; }
    public double ColumnHeadShiftRight { get; set; }

    /// <summary>
    /// Sideways (Y) offset of each column foot from its head, in metres.
    /// </summary>
    public double ColumnShiftLeft { get; set; }
    public double ColumnShiftRight { get; set; }

    /// <summary>
    /// False turns both columns a quarter turn about their axis.
    /// </summary>
    public bool IsUsualOrientationColumn { get; set; } = true;

    private Dictionary<GantryMemberType, MemberSectionInput>? data;
    public IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections => data ?? defaultData;

    public void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData)
    {
        data = membersData;
    }

    /// <summary>
    /// heightAtJunction is ignored here, and SpanIds are not copied.
    /// </summary>
    public IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0)
    {
        Building1GantryInput input = new()
        {
            SpanIndex = spanIndex,
            ColorRgb = ColorRgb,
            DepthColumnLeft = DepthColumnLeft,
            DepthColumnRight = DepthColumnRight,
            ColumnHeadShiftLeft = ColumnHeadShiftLeft,
            ColumnHeadShiftRight = ColumnHeadShiftRight,
            ColumnShiftLeft = ColumnShiftLeft,
            ColumnShiftRight = ColumnShiftRight,
            IsUsualOrientationColumn = IsUsualOrientationColumn
        };
        input.SetMembers(MembersSections.ToDictionary(static x => x.Key, static x => x.Value));
        return input;
    }

    /// <summary>
    /// Beam length: the first plate's slope minus both cantilevers.
    /// </summary>
    private double getBeamLength(RoofingInput roofing)
        => roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;

    GantryValidationResult IGantryInput.Validate(IRoofingInput roofing)
        => roofing is RoofingInput ri ? Validate(ri) : GantryValidationResult.Valid;

    /// <summary>
    /// Depths may be zero. The left head lies in [0, beam) and the right one in
    /// [0, beam - left head shift), so the right column head stays right of the left one.
    /// </summary>
    public GantryValidationResult Validate(RoofingInput roofing)
    {
        List<string> errors = [];
        double beam = getBeamLength(roofing);
        string format = StringTable.GetEntry186();

        if (DepthColumnLeft < 0)
            errors.Add(UiResources.Building1ValidationDepthLeftNegative);
        if (DepthColumnRight < 0)
            errors.Add(UiResources.Building1ValidationDepthRightNegative);
        if (ColumnHeadShiftLeft < 0 || ColumnHeadShiftLeft >= beam)
            errors.Add(UiResources.Building1ValidationHeadShiftLeftOutOfRange + beam.ToString(format) + StringTable.GetEntry187());
        else if (ColumnHeadShiftRight < 0 || ColumnHeadShiftRight >= beam - ColumnHeadShiftLeft)
            errors.Add(UiResources.Building1ValidationHeadShiftRightOutOfRange + (beam - ColumnHeadShiftLeft).ToString(format) + StringTable.GetEntry187());

        return errors.Count == 0 ? GantryValidationResult.Valid : GantryValidationResult.Invalid([.. errors]);
    }

    /// <summary>
    /// Each row writes back to this input through its callback.
    /// </summary>
    public Verification ToVerification()
    {
        List<IDataType> personalData =
        [
            new ColorData(ColorRgb).SetName(StringTable.GetEntry105()).SetCallback(c => ColorRgb = c),
            new LengthData(DepthColumnLeft).SetName(UiResources.Building1DepthColumnLeft).SetCallback(v => DepthColumnLeft = v),
            new LengthData(DepthColumnRight).SetName(UiResources.Building1DepthColumnRight).SetCallback(v => DepthColumnRight = v),
            new LengthData(ColumnHeadShiftLeft).SetName(UiResources.Building1ColumnHeadShiftLeft).SetCallback(v => ColumnHeadShiftLeft = v),
            new LengthData(ColumnHeadShiftRight).SetName(UiResources.Building1ColumnHeadShiftRight).SetCallback(v => ColumnHeadShiftRight = v),
            new LengthData(ColumnShiftLeft).SetName(UiResources.Building1ColumnShiftLeft).SetCallback(v => ColumnShiftLeft = v),
            new LengthData(ColumnShiftRight).SetName(UiResources.Building1ColumnShiftRight).SetCallback(v => ColumnShiftRight = v),
            new BooleanData(IsUsualOrientationColumn).SetName(UiResources.Building1UsualOrientationColumn).SetCallback(v => IsUsualOrientationColumn = v)
        ];
        return Verification.Create(UiResources.GantryBuilding1Type, personalData, []);
    }
}
