namespace Dalrino.Core;

/// <summary>
/// Haunch between <see cref="Characteristic.Position"/> and the member end <see cref="Side"/> (0 or 1):
/// the section height grows linearly from the plain section at Position to H·(1 + Ratio) at Side
/// (<see cref="Dalrino.Contracts.SectionParameter.CustomIPEGeometry.GetGeometry"/>).
/// IsRebar tells the haunch is a welded-on (rapporté) plate; it does not change the stiffness.
/// </summary>
public class HaunchChar(double position, double side, double ratio, bool isRebar) : Characteristic(position)
{
    public double Side { get; } = side;
    public double Ratio { get; } = ratio;
    public bool IsRebar { get; } = isRebar;

    internal double Start => Math.Min(Position, Side);
    internal double End => Math.Max(Position, Side);

    /// <summary>Height increase ratio at eps (0 outside the haunch).</summary>
    internal double RatioAt(double eps)
    {
        if (eps < Start - 1e-12 || eps > End + 1e-12 || End - Start <= 0) return 0;
        return Ratio * Math.Clamp(Math.Abs(eps - Position) / (End - Start), 0, 1);
    }
}
