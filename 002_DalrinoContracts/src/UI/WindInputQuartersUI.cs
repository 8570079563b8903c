using Dalrino.Contracts.Load.Climatic;

namespace Dalrino.Contracts.UI;

/// <summary>
/// The four wind quarters: right and left faces, right and left sides.
/// </summary>
public sealed class WindInputQuartersUI
{
    public WindInputQuarterUI QuarterRight { get; set; } = new(0, RugosityCategory.CategoryII, 0);
    public WindInputQuarterUI QuarterLeft { get; set; } = new(1, RugosityCategory.CategoryII, 0);
    public WindInputQuarterUI QuarterSideRight { get; set; } = new(2, RugosityCategory.CategoryII, 0);
    public WindInputQuarterUI QuarterSideLeft { get; set; } = new(3, RugosityCategory.CategoryII, 0);
}
