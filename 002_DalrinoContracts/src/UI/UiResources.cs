/*
 * Holds the fixed strings of the input forms: material, standard and section names that serve as
 * catalogue keys, labels of bracing and gantry fields, and the openings of validation messages.
 * Each entry is an expression-bodied property, so every read returns the same literal. The tests
 * look sections up by pairs such as ("I,H", "IPE300") and materials by ("S235", "EN 1993-1-1").
 * They also compare field names and messages against these properties, so changing a text here
 * changes what those lookups and comparisons expect.
 */
namespace Dalrino.Contracts.UI;

/// <summary>
/// Texts of the UI inputs: labels, validation messages and default materials and sections
/// (rows of the SectionParameter catalogues).
/// </summary>
public static class UiResources
{
    // Materials and sections
    public static string S235 => "S235";
    public static string S355 => "S355";
    public static string Standard_NF_P22_311 => "EN 1993-1-1";
    /// <summary>
    /// This is a profile type key, not a section name. HEA and IPE sections are both stored under
    /// the "I,H" type, so this entry and Profile_IPE give the same key.
    /// </summary>
    public static string Profile_HEA => "I,H";
    public static string Profile_IPE => "I,H";
    public static string HEA200 => "HEA200";
    public static string HEA400 => "HEA400";
    public static string IPE => "IPE300";
    public static string Standard_L => "Angle";
    public static string Profile_L => "Angle";
    public static string L50X50X8 => "L 50×50×8";
    public static string L150X150X8 => "L 150×150×10";

    // Bracing
    public static string Cross => "Croix";
    /// <summary>
    /// Holds the same text as the property name ContreventementInput.FoundationType, which the
    /// contracts tests receive through PropertyChanged. The next entry is its display label.
    /// </summary>
    public static string PropertyFoundationType => "FoundationType";
    public static string ContreventementFoundationType => "Foundation type";
    public static string TerritoryContreventement => "Bracing";
    public static string DataGantryIndex => "Braced bay index";
    public static string DataRoofingBracing => "Roof bracing";
    public static string DataMembersProfile => "Member sections";
    public static string ContreventementGapCleat => "Cleat gap";

    // Gantries
    public static string GantryPaleeCadre => "Palée frame gantry";
    public static string GantryCanopySimpleType => "Simple canopy";
    public static string GantryVerificationFootingDepth => "Footing depth";
    public static string GantryVerificationBraceShift => "Brace shift";
    public static string GantryVerificationBraceLeft => "Brace on the left";
    public static string GantryVerificationBraceHeightColumn => "Brace height on column";
    public static string GantryVerificationColumnShift => "Column shift";

    // Validation messages (a prefix is followed by the limit, as "F3")
    public static string GantryValidationFootingDepthNegative => "The footing depth must not be negative.";
    /// <summary>
    /// This is a prefix only: the caller appends the upper limit. For example, the simple canopy
    /// column height formatted "F3" gives "...between 0 and 4.434".
    /// </summary>
    public static string GantryValidationBraceHeightOutOfRange => "The brace height on the column must be between 0 and ";
    public static string GantryValidationBraceShiftOutOfRange => "The brace shift goes beyond the half beam.";
    /// <summary>
    /// Ends with a minus sign so that a number appended directly reads as the negative bound. The
    /// next entry separates that bound from a second number.
    /// </summary>
    public static string GantryValidationColumnShiftOutOfRange => "The column shift must be between -";
    public static string GantryValidationColumnShiftRangeMidSeparator => " and ";

    // Building 1
    public static string GantryBuilding1Type => "Building, one slope, two columns";
    public static string Building1DepthColumnLeft => "Left footing depth";
    public static string Building1DepthColumnRight => "Right footing depth";
    public static string Building1ColumnHeadShiftLeft => "Left column head shift on the beam";
    public static string Building1ColumnHeadShiftRight => "Right column head shift on the beam";
    public static string Building1ColumnShiftLeft => "Left column foot shift";
    public static string Building1ColumnShiftRight => "Right column foot shift";
    public static string Building1UsualOrientationColumn => "Columns in the usual orientation";
    /// <summary>
    /// The depth messages are complete sentences, while the head shift messages below are prefixes
    /// like the gantry ones.
    /// </summary>
    public static string Building1ValidationDepthLeftNegative => "The left footing depth must not be negative.";
    public static string Building1ValidationDepthRightNegative => "The right footing depth must not be negative.";
    public static string Building1ValidationHeadShiftLeftOutOfRange => "The left column head shift must be between 0 and ";
    public static string Building1ValidationHeadShiftRightOutOfRange => "The right column head shift must be between 0 and ";
}
