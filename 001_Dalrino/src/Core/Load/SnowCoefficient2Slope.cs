namespace Dalrino.Core.Load;

/// <summary>
/// Snow coefficients of one slope of a two-slope roof. A usual roof (both slopes rising to a
/// ridge) takes the duopitch cases of EN 1991-1-3 5.3.3; otherwise the slopes meet in a valley
/// (5.3.4), where the drifted case reaches μ2 of the mean pitch.
/// </summary>
public sealed class SnowCoefficient2Slope : SnowCoefficient
{
    public SnowCoefficient2Slope(double angle, SnowCoefficient adjacent, bool isUsualRoof) : base(angle)
    {
        IsUsualRoof = isUsualRoof;
        Mu3 = ValleyRatio(angle);
        AdjacentMu3 = ValleyRatio(adjacent.Angle);
    }

    public bool IsUsualRoof { get; }

    /// <summary>
    /// Valley coefficient μ2(α) of Table 5.2 relative to μ1(α), because LoadingPlate2Slope
    /// scales the μ1 load by the mean of this slope's and the adjacent slope's value: up to 30°
    /// the mean gives μ2(ᾱ)/0.8 exactly.
    /// </summary>
    public double Mu3 { get; }
    public double AdjacentMu3 { get; }

    private static double ValleyRatio(double angle)
    {
        double a = Math.Abs(angle), mu1 = GetMu1(a);
        return mu1 > 0 ? GetMu2(a) / mu1 : 0;
    }
}
