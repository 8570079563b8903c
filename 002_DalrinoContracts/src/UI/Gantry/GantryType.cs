namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Kind of gantry (portique); also the discriminator of a saved gantry input.
/// </summary>
public enum GantryType
{
    SimpleCanopy,
    DoubleCanopy,
    Building1,
    Building2S1,
    Butterfly,
    PaleeCadre,
    DailyMaintenance,
}
