namespace Dalrino.Contracts.UI;

/// <summary>
/// Stability system of the structure: fixed column bases, a palée (frame) bracing or an X cross
/// (croix de Saint-André) bracing on hinged bases.
/// </summary>
public enum FoundationType
{
    Fixed,
    Palee,
    CroixDeSaintAndre,
}
