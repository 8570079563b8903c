namespace Dalrino.Core;

/// <summary>Multiplies every section property by <see cref="Multiplier"/> between Start and End
/// (lapped purlins: two sections side by side).</summary>
public class MultiplierChar(double multiplier, double start, double end) : Characteristic(start)
{
    public double Multiplier { get; } = multiplier;
    public double Start { get; } = start;
    public double End { get; } = end;
}
