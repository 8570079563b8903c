namespace Dalrino.Contracts.UI;

/// <summary>
/// Wind data of the site (EN 1991-1-4 and its French national annex).
/// </summary>
public sealed class WindInputProjectUI
{
    /// <summary>
    /// Wind region of the national annex (1 to 4).
    /// </summary>
    public int area = 2;

    /// <summary>
    /// Orography coefficient c_o.
    /// </summary>
    public double orographyCoefficient = 1;

    /// <summary>
    /// Season, direction and probability factors of the basic wind velocity.
    /// </summary>
    public double seasonCoefficient = 1;
    public double directionCoefficient = 1;
    public double probabilityCoefficient = 1;

    /// <summary>
    /// Reference height z of the peak velocity pressure, in metres.
    /// </summary>
    public double heightZ = 5;

    /// <summary>
    /// Direction, in degrees, of the wind on the right face; the other quarters follow at 90°
    /// steps.
    /// </summary>
    public double Azimuth { get; set; }
}
