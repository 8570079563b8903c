namespace App.Text;

/// <summary>
/// Texts of the gantry inputs: default materials and sections (rows of the SectionParameter
/// catalogues), labels and validation messages. A message prefix is followed by a limit written
/// with <see cref="GetEntry186"/> and, for some, the unit suffix <see cref="GetEntry187"/>.
/// </summary>
public static class StringTable
{
    // Materials and sections
    public static string GetEntry51() => "Angle";
    public static string GetEntry75() => "S235";
    public static string GetEntry76() => "EN 1993-1-1";
    public static string GetEntry117() => "S355";
    public static string GetEntry119() => "I,H";
    public static string GetEntry120() => "IPE300";
    public static string GetEntry121() => "I,H";
    public static string GetEntry181() => "HEA200";
    public static string GetEntry182() => "L 60×60×6";

    // Number format and unit suffix
    public static string GetEntry186() => "F3";
    public static string GetEntry187() => " m.";

    // Validation messages
    public static string GetEntry185() => "The left brace height on the column must be between 0 and ";
    public static string GetEntry188() => "The left brace shift on the beam must be between 0 and ";
    public static string GetEntry189() => "The left haunch length must be between 0 and ";
    public static string GetEntry190() => "The right brace height on the column must be between 0 and ";
    public static string GetEntry191() => "The right brace shift on the beam must be between 0 and ";
    public static string GetEntry192() => "The right haunch length must be between 0 and ";
    public static string GetEntry202() => "The footing depth is out of range.";
    public static string GetEntry203() => "The brace height on the column must be between 0 and ";
    public static string GetEntry207() => "The brace height on the column must be between 0 and ";
    public static string GetEntry208() => "The right brace shift must be between 0 and ";
    public static string GetEntry209() => "The left brace shift must be between 0 and ";
    public static string GetEntry210() => "The column shift must be between -";
    public static string GetEntry211() => " and ";

    // Labels
    public static string GetEntry105() => "Color";
    public static string GetEntry195() => "Left brace shift";
    public static string GetEntry197() => "Left haunch length";
    public static string GetEntry198() => "Right brace shift";
    public static string GetEntry200() => "Right haunch length";
    public static string GetEntry204() => "Footing depth";
    public static string GetEntry205() => "Brace height on column";
    public static string GetEntry206() => "Butterfly canopy";
    public static string GetEntry212() => "Column shift";
    public static string GetEntry213() => "Double canopy";
}
