namespace Dalrino.Core.Load;

/// <summary>
/// The four wind directions: on the right and left faces (across the slope) and on the right and
/// left sides (along the building).
/// </summary>
public sealed class WindInputQuarters(WindInputQuarter quarterRight, WindInputQuarter quarterLeft,
    WindInputQuarter quarterSideRight, WindInputQuarter quarterSideLeft)
{
    public WindInputQuarter QuarterRight { get; } = quarterRight;
    public WindInputQuarter QuarterLeft { get; } = quarterLeft;
    public WindInputQuarter QuarterSideRight { get; } = quarterSideRight;
    public WindInputQuarter QuarterSideLeft { get; } = quarterSideLeft;
}
