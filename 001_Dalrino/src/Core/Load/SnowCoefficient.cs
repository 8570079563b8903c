namespace Dalrino.Core.Load;

/// <summary>
/// Roof shape coefficient μ1 of EN 1991-1-3 Table 5.2 for a pitch in degrees (sign ignored):
/// 0.8 up to 30°, falling linearly to 0 at 60°.
/// </summary>
public class SnowCoefficient
{
    public SnowCoefficient(double angle)
    {
        Angle = angle;
        Mu1 = GetMu1(Math.Abs(angle));
    }

    public double Angle { get; }
    public double Mu1 { get; }

    protected static double GetMu1(double a) => a <= 30 ? 0.8 : a < 60 ? 0.8 * (60 - a) / 30 : 0;

    /// <summary>μ2 of Table 5.2 (multi-span / valley roofs): 0.8 + 0.8α/30 up to 30°, then 1.6.</summary>
    protected static double GetMu2(double a) => a <= 30 ? 0.8 + 0.8 * a / 30 : 1.6;
}
