/*
 * Static expression-bodied properties return fixed strings for the two-slope building input, with
 * no stored or changeable state.
 */
namespace Configuration;

/// <summary>
/// Texts of the two-slope building input: default materials and sections (rows of the
/// SectionParameter catalogues), labels and validation messages.
/// </summary>
public static class Local
{
    // Materials and sections
    public static string S275 => "S275";
    public static string S355 => "S355";
    public static string EN1993_1_1 => "EN 1993-1-1";
    /// <summary>
    /// The value is the family text I,H, not a section name such as IPE600.
    /// </summary>
    public static string IPE => "I,H";
    public static string IPE600 => "IPE600";
    public static string CHS => "CHS";
    /// <summary>
    /// The value is the catalogue designation CHS 139.7x5, so any match goes by this text, whatever
    /// the property name.
    /// </summary>
    public static string CHS150 => "CHS 139.7x5";

    // Labels
    public static string Building2S1GantryConfig => "Building, two slopes, one column";
    public static string Building2S1Color => "Color";
    /// <summary>
    /// Labels carry no unit, and each left and right pair differs only in its first word.
    /// </summary>
    public static string FootingDepthLeft => "Left footing depth";
    public static string FootingDepthRight => "Right footing depth";
    public static string BraceShiftLeft => "Left brace shift";
    public static string BraceShiftRight => "Right brace shift";
    public static string HeightBraceColumnLeft => "Left brace height on column";
    public static string HeightBraceColumnRight => "Right brace height on column";
    public static string HaunchLengthLeft => "Left haunch length";
    public static string HaunchLengthRight => "Right haunch length";

    // Validation messages
    public static string FootingDepthLeftValidation => "The left footing depth must be greater than 0.";
    /// <summary>
    /// The bound is strict: the message excludes a depth of exactly 0.
    /// </summary>
    public static string FootingDepthRightValidation => "The right footing depth must be greater than 0.";
}
