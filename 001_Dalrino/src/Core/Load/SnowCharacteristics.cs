namespace Dalrino.Core.Load;

/// <summary>
/// Ground snow load of EN 1991-1-3 with the French national annex, in Pa: the region value
/// sk,200 (<see cref="CharacteristicSnow"/>), the altitude addition Δs (<see cref="AltitudeAddedSnow"/>),
/// the accidental value sAd and the exposure coefficient Ce.
/// </summary>
public sealed class SnowCharacteristics
{
    public SnowCharacteristics(SnowInput input)
    {
        var region = (input.area ?? "").Trim().ToUpperInvariant();
        (double sk, double sAd) = region switch
        {
            "A1" => (0.45, 0.0),
            "A2" => (0.45, 1.00),
            "B1" => (0.55, 1.00),
            "B2" => (0.55, 1.35),
            "C1" => (0.65, 0.0),
            "C2" => (0.65, 1.35),
            "D" => (0.90, 1.80),
            "E" => (1.40, 0.0),
            _ => throw new ArgumentOutOfRangeException(nameof(input), input.area, "Unknown snow region")
        };
        CharacteristicSnow = sk * 1000;
        AccidentelSnow = sAd * 1000;
        AltitudeAddedSnow = AltitudeAddition(input.altitude, region == "E") * 1000;
        // NF EN 1991-1-3/NA 5.2(7): Ce = 1.25 on a sheltered site, 1.0 otherwise.
        ExpositionCoefficient = input.IsProtectedFromWind ? 1.25 : 1.0;
    }

    public double CharacteristicSnow { get; }
    public double AltitudeAddedSnow { get; }
    public double AccidentelSnow { get; }
    public double ExpositionCoefficient { get; }

    /// <summary>
    /// Δs in kN/m² (NA Table 5.1 NA): piecewise linear in the altitude A from 200 m up, steeper
    /// for region E. 700 m in region C1 gives 1.5·0.7 - 0.45 = 0.60.
    /// </summary>
    private static double AltitudeAddition(double a, bool regionE)
    {
        double k = a / 1000.0;
        if (a <= 200) return 0;
        if (a <= 500) return regionE ? 1.5 * k - 0.30 : k - 0.20;
        if (a <= 1000) return regionE ? 3.5 * k - 1.30 : 1.5 * k - 0.45;
        return regionE ? 7.0 * k - 4.80 : 3.5 * k - 2.45;
    }
}
