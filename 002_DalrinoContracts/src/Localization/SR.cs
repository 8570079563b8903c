namespace Dalrino.Contracts.Localization;

/// <summary>
/// Member names shown to the user.
/// </summary>
public static class SR
{
    public static string Column => "Poteau";
    public static string MainGirder => "Traverse";
    public static string LeftBrace => "Jambe de force gauche";
    public static string RightBrace => "Jambe de force droite";
}
