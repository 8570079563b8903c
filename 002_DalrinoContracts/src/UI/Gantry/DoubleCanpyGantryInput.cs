using App.Text;
using Dalrino.Contracts.Data;
using Dalrino.Contracts.Utils;

namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Double-canopy gantry input. Both braces are always in the member set, whatever the other values.
/// </summary>
public sealed class DoubleCanpyGantryInput : IGantryInput
{
    /// <summary>
    /// One static map, shared by all instances while no sections are set. CloneForSpan copies it,
    /// so a clone never points at it.
    /// </summary>
    private static readonly IReadOnlyDictionary<GantryMemberType, MemberSectionInput> defaultData = new Dictionary<GantryMemberType, MemberSectionInput>
    {
        [GantryMemberType.Column] = new(new MaterialItem
        {
            Name = StringTable.GetEntry117(),
            Standard = StringTable.GetEntry76()
        }, new SectionItem
        {
            Name = StringTable.GetEntry181(),
            ProfileType = StringTable.GetEntry119()
        }),
        [GantryMemberType.Beam] = new(new MaterialItem
        {
            Name = StringTable.GetEntry117(),
            Standard = StringTable.GetEntry76()
        }, new SectionItem
        {
            Name = StringTable.GetEntry120(),
            ProfileType = StringTable.GetEntry121()
        }),
        [GantryMemberType.BraceRight] = new MemberSectionInput(new MaterialItem
        {
            Name = StringTable.GetEntry75(),
            Standard = StringTable.GetEntry76()
        }, new SectionItem
        {
            Name = StringTable.GetEntry182(),
            ProfileType = StringTable.GetEntry51()
        }),
        [GantryMemberType.BraceLeft] = new MemberSectionInput(new MaterialItem
        {
            Name = StringTable.GetEntry75(),
            Standard = StringTable.GetEntry76()
        }, new SectionItem
        {
            Name = StringTable.GetEntry182(),
            ProfileType = StringTable.GetEntry51()
        })
    };

    public GantryType GantryKind => GantryType.DoubleCanopy;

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
    ///     Altura que estará enterrado en la columna, en metros.
    /// </summary>
    public double FootingDepth { get; set; }

    /// <summary>
    ///     Distancia a la que se desplazará el nudo de la diagonal derecha, a 45°, en el miembro de la viga, en metros.
    /// </summary>
    public double ShiftRightBrace { get; set; }

    /// <summary>
    ///     Distancia a la que se desplazará el nudo de la diagonal izquierda, a 45°, en el miembro de la viga, en metros.
    /// </summary>
    public double ShiftLeftBrace { get; set; }

    /// <summary>
    ///     Altura en la que estará el nudo de las diagonales con las columnas a la misma altura.
    /// </summary>
    public double HeightBraceColumn { get; set; }

    /// <summary>
    ///     Distancia a la que se desplazará la columna. El valor indica la longitud total de desplazamiento, suponiendo que se
    ///     desplaza el valor indicado positiva y negativamente, en metros.
    /// </summary>
    public double ShiftColumn { get; set; }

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
        DoubleCanpyGantryInput input = new()
        {
            SpanIndex = spanIndex,
            ColorRgb = ColorRgb,
            FootingDepth = FootingDepth,
            ShiftRightBrace = ShiftRightBrace,
            ShiftLeftBrace = ShiftLeftBrace,
            HeightBraceColumn = HeightBraceColumn,
            ShiftColumn = ShiftColumn
        };
        input.SetMembers(MembersSections.ToDictionary(static x => x.Key, static x => x.Value));
        return input;
    }

    /// <summary>
    /// Usable plate length (slope minus both cantilevers) divided by cos(angle). For example, slope
    /// 10, cantilevers 1 and 1, and angle 60° give 8 / 0.5 = 16; Validate halves this.
    /// </summary>
    public double getLimitShiftColumn(RoofingInput roofing)
    {
        double angle = roofing.Plates[0].Angle;
        return (roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft -
                roofing.Plates[0].CantileverIntegrationSystemRight) / Math.Cos(angle.ToRadians());
    }

    /// <summary>
    /// Column height at its shifted position. With angle 45°, usable length 8 and ShiftColumn 0,
    /// shiftExtremo is -cos45°·4 ≈ -2.83, so the result is ReferenceHeight + AddedHeight + 2.83. At
    /// angle 0 the result is ReferenceHeight + AddedHeight whatever the shift.
    /// </summary>
    public double getColumnLength(IRoofingInput roofing)
    {
        RoofingInput ri = (RoofingInput)roofing;
        double angle = ri.Plates[0].Angle.ToRadians();
        double shiftExtremo =
            -Math.Cos(angle) *
            (ri.Plates[0].Slope - ri.Plates[0].CantileverIntegrationSystemLeft -
             ri.Plates[0].CantileverIntegrationSystemRight) / 2 + ShiftColumn;
        return ri.ReferenceHeight + ri.AddedHeight - Math.Tan(angle) * shiftExtremo;
    }

    GantryValidationResult IGantryInput.Validate(IRoofingInput roofing)
    {
        // Roofing of another type passes without checks instead of throwing.
        if (roofing is not RoofingInput ri)
            return GantryValidationResult.Valid;
        return Validate(ri);
    }

    /// <summary>
    ///     Comprueba que los datos que se han puesto estén correctos.
    /// </summary>
    public GantryValidationResult Validate(RoofingInput roofing)
    {
        List<string> errors = [];
        // Half the projected usable length. ShiftColumn may move up to this far either way.
        double limitShift = getLimitShiftColumn(roofing) / 2;
        double shiftProjected = ShiftColumn / Math.Cos(roofing.Plates[0].Angle.ToRadians());
        double columnLength = getColumnLength(roofing);
        double slope = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft -
                       roofing.Plates[0].CantileverIntegrationSystemRight;
        // Zero depth is accepted; only a negative depth is reported.
        if (FootingDepth < 0)
            errors.Add(StringTable.GetEntry202());

        // The upper bound is the column length for the current ShiftColumn, not ReferenceHeight.
        if (HeightBraceColumn <= 0 || HeightBraceColumn >= columnLength)
            errors.Add(StringTable.GetEntry207() + columnLength.ToString(StringTable.GetEntry186()));

        // The column shift moves room from one brace to the other. With slope 8 and shiftProjected
        // 1, the right shift may reach 3 and the left 5. Both bounds are inclusive.
        if (ShiftRightBrace < 0 || ShiftRightBrace > slope / 2 - shiftProjected)
            errors.Add(StringTable.GetEntry208() +
                       (slope / 2 - shiftProjected).ToString(StringTable.GetEntry186()));

        if (ShiftLeftBrace < 0 || ShiftLeftBrace > slope / 2 + shiftProjected)
            errors.Add(StringTable.GetEntry209() +
                       (slope / 2 + shiftProjected).ToString(StringTable.GetEntry186()));

        // The limit is symmetric, and its value is inserted twice into the message.
        if (Math.Abs(ShiftColumn) > limitShift)
            errors.Add(StringTable.GetEntry210() + limitShift.ToString(StringTable.GetEntry186()) +
                       StringTable.GetEntry211() + limitShift.ToString(StringTable.GetEntry186()));

        return errors.Count == 0 ? GantryValidationResult.Valid : GantryValidationResult.Invalid([.. errors]);
    }

    public Verification ToVerification()
    {
        // Each row writes back to this input through its callback.
        List<IDataType> personalData =
        [
            new ColorData(ColorRgb).SetName(StringTable.GetEntry105()).SetCallback(c => ColorRgb = c),
            new LengthData(FootingDepth).SetName(StringTable.GetEntry204()).SetCallback(v => FootingDepth = v),
            new LengthData(ShiftRightBrace).SetName(StringTable.GetEntry198()).SetCallback(v => ShiftRightBrace = v),
            new LengthData(ShiftLeftBrace).SetName(StringTable.GetEntry195()).SetCallback(v => ShiftLeftBrace = v),
            new LengthData(HeightBraceColumn).SetName(StringTable.GetEntry205()).SetCallback(v => HeightBraceColumn = v),
            new LengthData(ShiftColumn).SetName(StringTable.GetEntry212()).SetCallback(v => ShiftColumn = v)
        ];
        return Verification.Create(StringTable.GetEntry213(), personalData, []);
    }
}
