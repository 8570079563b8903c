namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// How a beam end is joined to its column: by a brace (diagonal) or by a haunch (jarret).
/// </summary>
public enum EndConnectionType
{
    Brace,
    Haunch,
}
