namespace Dalrino.Core;

/// <summary>
/// Names given to the secondary members built by the directors.
/// </summary>
public sealed class MemberNames
{
    public static MemberNames Default { get; } = new();

    public string Lierne() => "Lierne";
    public string Column() => "Poteau";
    public string Beam() => "Poutre";
    public string Cleat() => "Echantignole";
}
