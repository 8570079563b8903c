namespace Dalrino.Contracts.UI;

/// <summary>
/// Permanent area loads on the roof, in Pa (N/m²): the roofing itself and the safety equipment.
/// </summary>
public sealed class PermanentLoadUI
{
    public double Roofing { get; set; }
    public double Security { get; set; }
}
