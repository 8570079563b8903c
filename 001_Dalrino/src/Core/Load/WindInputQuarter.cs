using Dalrino.Contracts.Load.Climatic;

namespace Dalrino.Core.Load;

/// <summary>
/// One wind direction: terrain category upwind, azimuth in degrees [0, 360) and canopy
/// obstruction φ (0 free flow to 1 fully blocked).
/// </summary>
public sealed class WindInputQuarter(RugosityCategory rugosity, double azimuth, double obstruction)
{
    public RugosityCategory Rugosity { get; } = rugosity;
    public double Azimuth { get; } = azimuth;
    public double Obstruction { get; } = obstruction;
}
