namespace Dalrino.Core.Load;

/// <summary>
/// One set of canopy net pressure coefficients cp,net of EN 1991-1-4 7.3: zones A to D of Tables
/// 7.6/7.7, the three across-slope values of a single slope (1 windward edge strip, 2 general,
/// 3 leeward edge) and F, the coefficient of the wind along the building. Each value is the
/// table's cp,net (positive downward) with its sign changed, i.e. positive along the plate's
/// upward normal, the local z of the loading plate strip: the loading plates take cp·qp as the
/// local z load.
/// </summary>
public sealed class WindCoefficientEurocode
{
    public double CoefficientA { get; init; }
    public double CoefficientB { get; init; }
    public double CoefficientC { get; init; }
    public double CoefficientD { get; init; }
    public double CoefficientF { get; init; }
    public double Coefficient1 { get; init; }
    public double Coefficient2 { get; init; }
    public double Coefficient3 { get; init; }

    /// <summary>
    /// Row of a table interpolated linearly in the pitch (clamped to the table range) and, for
    /// uplift rows, in the obstruction φ between the φ = 0 and φ = 1 rows.
    /// </summary>
    internal static double[] Interpolate(double[] pitches, double[][] rows, double angle)
    {
        double a = Math.Clamp(angle, pitches[0], pitches[^1]);
        int i = 0;
        while (i < pitches.Length - 2 && a > pitches[i + 1]) i++;
        double t = (a - pitches[i]) / (pitches[i + 1] - pitches[i]);
        return rows[i].Select((v, k) => v + t * (rows[i + 1][k] - v)).ToArray();
    }

    internal static double[] Uplift(double[] pitches, double[][] phi0, double[][] phi1, double angle, double phi)
    {
        var r0 = Interpolate(pitches, phi0, angle);
        var r1 = Interpolate(pitches, phi1, angle);
        double f = Math.Clamp(phi, 0, 1);
        return r0.Select((v, k) => v + f * (r1[k] - v)).ToArray();
    }
}
