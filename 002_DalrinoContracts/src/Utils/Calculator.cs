namespace Dalrino.Contracts.Utils;

public static class Calculator
{
    /// <summary>
    /// Degrees to radians: 180 gives π.
    /// </summary>
    public static double ToRadians(this double degrees) => degrees * Math.PI / 180.0;
}
