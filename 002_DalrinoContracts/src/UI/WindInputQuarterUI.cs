using Dalrino.Contracts.Load.Climatic;

namespace Dalrino.Contracts.UI;

/// <summary>
/// Site of one wind quarter: terrain category and canopy obstruction φ (0 to 1).
/// </summary>
public sealed class WindInputQuarterUI(int indexQuarter, RugosityCategory rugosity, double obstruction)
{
    public int IndexQuarter { get; set; } = indexQuarter;
    public RugosityCategory Rugosity { get; set; } = rugosity;
    public double Obstruction { get; set; } = obstruction;
}
