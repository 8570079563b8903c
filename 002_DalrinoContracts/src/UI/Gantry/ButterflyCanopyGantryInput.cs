using App.Text;
using Dalrino.Contracts.Data;

namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Butterfly gantry input. Member sections come from the connection types until SetMembers stores
/// an explicit map.
/// </summary>
public sealed class ButterflyCanopyGantryInput : IGantryInput
{
    /// <summary>
    /// Every default column and beam uses this material; only the brace defaults use matBrace.
    /// </summary>
    private static readonly MaterialItem mat = new()
    {
        Name = StringTable.GetEntry117(),
        Standard = StringTable.GetEntry76()
    };

    private static readonly MaterialItem matBrace = new()
    {
        Name = StringTable.GetEntry75(),
        Standard = StringTable.GetEntry76()
    };

    public GantryType GantryKind => GantryType.Butterfly;

    public List<int> SpanIds { get; set; } = [];

    /// <summary>
    ///     Índice del vano en el que estarán estos miembros.
    /// </summary>
    public int SpanIndex { get; set; }

    /// <summary>
    ///     Color con el que se tramará el pórtico.
    /// </summary>
    public uint ColorRgb { get; set; } = 0x4FC3F7;

    /// <summary>
    ///     Altura que tendrán los miembros horizontales desde su nudo hasta donde estén por fuera, en metros.
    /// </summary>
    public double HeightAtJunction { get; set; }

    /// <summary>
    ///     Altura que estará enterrado en la columna, en metros.
    /// </summary>
    public double FootingDepth { get; set; }

    /// <summary>
    ///     Distancia a la que se desplazarán los extremos de las alturas de las columnas. En dirección de izquierda a derecha, en
    ///     metros.
    /// </summary>
    public double BraceShiftLeft { get; set; }

    /// <summary>
    ///     Distancia a la que se desplazarán los extremos de las alturas de las columnas. En dirección de derecha a izquierda, en
    ///     metros.
    /// </summary>
    public double BraceShiftRight { get; set; }

    /// <summary>
    ///     Altura en la que estará el nudo de las diagonales con las columnas a la misma altura.
    /// </summary>
    public double HeightBraceColumn { get; set; }

    /// <summary>
    ///     Tipo de unión entre el pórtico y la estructura adyacente en el extremo izquierdo.
    /// </summary>
    public EndConnectionType ConnectionTypeLeft { get; set; } = EndConnectionType.Brace;

    /// <summary>
    ///     Tipo de unión entre el pórtico y la estructura adyacente en el extremo derecho.
    /// </summary>
    public EndConnectionType ConnectionTypeRight { get; set; } = EndConnectionType.Brace;

    /// <summary>
    ///     Longitud de la rasante del arbotante izquierdo, en metros.
    /// </summary>
    public double HaunchLengthLeft { get; set; } = 1;

    /// <summary>
    ///     Longitud de la rasante del arbotante derecho, en metros.
    /// </summary>
    public double HaunchLengthRight { get; set; } = 1;

    private Dictionary<GantryMemberType, MemberSectionInput>? data;
    /// <summary>
    /// While nothing has been set, a new default map is built on every read, so it follows the
    /// current connection types and no caller shares it.
    /// </summary>
    public IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections => data ?? GetDefaultData();

    private Dictionary<GantryMemberType, MemberSectionInput> GetDefaultData()
    {
        Dictionary<GantryMemberType, MemberSectionInput> d = new()
        {
            [GantryMemberType.Column] = new MemberSectionInput(mat, new SectionItem
            {
                Name = StringTable.GetEntry181(),
                ProfileType = StringTable.GetEntry119()
            }),
            [GantryMemberType.BeamLeft] = new MemberSectionInput(mat, new SectionItem
            {
                Name = StringTable.GetEntry120(),
                ProfileType = StringTable.GetEntry121()
            }),
            [GantryMemberType.BeamRight] = new MemberSectionInput(mat, new SectionItem
            {
                Name = StringTable.GetEntry120(),
                ProfileType = StringTable.GetEntry121()
            })
        };
        // Brace members exist only on an end connected by Brace; a Haunch end gets no brace entry.
        if (ConnectionTypeLeft == EndConnectionType.Brace)
            d[GantryMemberType.BraceLeft] = new MemberSectionInput(matBrace, new SectionItem
            {
                Name = StringTable.GetEntry182(),
                ProfileType = StringTable.GetEntry51()
            });
        if (ConnectionTypeRight == EndConnectionType.Brace)
            d[GantryMemberType.BraceRight] = new MemberSectionInput(matBrace, new SectionItem
            {
                Name = StringTable.GetEntry182(),
                ProfileType = StringTable.GetEntry51()
            });
        return d;
    }

    public void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData)
    {
        // Keeps the caller's dictionary itself, not a copy, so later changes to it show through
        // MembersSections.
        data = membersData;
    }

    /// <summary>
    /// heightAtJunction comes from the argument, not from this instance; SpanIds are not carried
    /// over and start empty.
    /// </summary>
    public IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0)
    {
        ButterflyCanopyGantryInput input = new()
        {
            SpanIndex = spanIndex,
            ColorRgb = ColorRgb,
            HeightAtJunction = heightAtJunction,
            FootingDepth = FootingDepth,
            BraceShiftLeft = BraceShiftLeft,
            BraceShiftRight = BraceShiftRight,
            HeightBraceColumn = HeightBraceColumn,
            ConnectionTypeLeft = ConnectionTypeLeft,
            ConnectionTypeRight = ConnectionTypeRight,
            HaunchLengthLeft = HaunchLengthLeft,
            HaunchLengthRight = HaunchLengthRight
        };
        // Copies the current map, defaults included, into a new dictionary. From then on the
        // clone's sections no longer follow its connection types.
        input.SetMembers(MembersSections.ToDictionary(static x => x.Key, static x => x.Value));
        return input;
    }

    public GantryValidationResult Validate(IRoofingInput roofing)
    {
        List<string> errors = [];
        // Throws InvalidCastException for any other IRoofingInput, and Plates must hold at least
        // one plate.
        RoofingInput ri = (RoofingInput)roofing;

        if (FootingDepth <= 0)
            errors.Add(StringTable.GetEntry202());

        // Both bounds are exclusive, so the accepted range is 0 < HeightBraceColumn <
        // ReferenceHeight.
        if (HeightBraceColumn >= ri.ReferenceHeight || HeightBraceColumn <= 0)
            errors.Add(
                StringTable.GetEntry203() + ri.ReferenceHeight.ToString(StringTable.GetEntry186()) +
                StringTable.GetEntry187());

        // Usable length on each side is the plate slope minus that side's cantilever. For example,
        // slope 6 with a left cantilever of 1.5 gives slopeL 4.5.
        double slopeL = ri.Plates[0].Slope - ri.Plates[0].CantileverIntegrationSystemLeft;
        double slopeR = ri.Plates[0].Slope - ri.Plates[0].CantileverIntegrationSystemRight;
        // A brace shift may be zero but must stay below the side's usable length. A haunch length
        // must be strictly positive. Ends of any other connection type are not checked.
        if (ConnectionTypeLeft == EndConnectionType.Brace)
            if (BraceShiftLeft < 0 || BraceShiftLeft >= slopeL)
                errors.Add(StringTable.GetEntry188() + slopeL.ToString(StringTable.GetEntry186()) +
                           StringTable.GetEntry187());
        if (ConnectionTypeLeft == EndConnectionType.Haunch)
            if (HaunchLengthLeft <= 0 || HaunchLengthLeft >= slopeL)
                errors.Add(StringTable.GetEntry189() + slopeL.ToString(StringTable.GetEntry186()) +
                           StringTable.GetEntry187());

        if (ConnectionTypeRight == EndConnectionType.Brace)
            if (BraceShiftRight < 0 || BraceShiftRight >= slopeR)
                errors.Add(StringTable.GetEntry191() + slopeR.ToString(StringTable.GetEntry186()) +
                           StringTable.GetEntry187());
        if (ConnectionTypeRight == EndConnectionType.Haunch)
            if (HaunchLengthRight <= 0 || HaunchLengthRight >= slopeR)
                errors.Add(StringTable.GetEntry192() + slopeR.ToString(StringTable.GetEntry186()) +
                           StringTable.GetEntry187());

        return errors.Count == 0
            ? GantryValidationResult.Valid
            : GantryValidationResult.Invalid([.. errors]);
    }

    /// <summary>
    /// Each row writes back to this input through its callback. Each end lists only the field its
    /// connection type uses, and other types add no row.
    /// </summary>
    public Verification ToVerification()
    {
        List<IDataType> personalData =
        [
            new ColorData(ColorRgb).SetName(StringTable.GetEntry105()).SetCallback(c => ColorRgb = c),
            new LengthData(FootingDepth).SetName(StringTable.GetEntry204()).SetCallback(v => FootingDepth = v),
            new LengthData(HeightBraceColumn).SetName(StringTable.GetEntry205()).SetCallback(v => HeightBraceColumn = v)
        ];
        if (ConnectionTypeLeft == EndConnectionType.Brace)
            personalData.Add(new LengthData(BraceShiftLeft).SetName(StringTable.GetEntry195()).SetCallback(v => BraceShiftLeft = v));
        else if (ConnectionTypeLeft == EndConnectionType.Haunch)
            personalData.Add(new LengthData(HaunchLengthLeft).SetName(StringTable.GetEntry197()).SetCallback(v => HaunchLengthLeft = v));
        if (ConnectionTypeRight == EndConnectionType.Brace)
            personalData.Add(new LengthData(BraceShiftRight).SetName(StringTable.GetEntry198()).SetCallback(v => BraceShiftRight = v));
        else if (ConnectionTypeRight == EndConnectionType.Haunch)
            personalData.Add(new LengthData(HaunchLengthRight).SetName(StringTable.GetEntry200()).SetCallback(v => HaunchLengthRight = v));
        return Verification.Create(StringTable.GetEntry206(), personalData, []);
    }
}
