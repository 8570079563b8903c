namespace Dalrino.Contracts.Loading;

/// <summary>
/// Use of the building, which sets the load combinations and limits applied to it.
/// </summary>
public enum BuildingUse
{
    NormalBatiment,
}
