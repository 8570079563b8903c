namespace Dalrino.Contracts.UI;

/// <summary>
/// Snow data of the site (EN 1991-1-3 and its French national annex).
/// </summary>
public sealed class SnowInputUI
{
    /// <summary>
    /// Snow region of the national annex (A1, A2, B1, B2, C1, C2, D, E).
    /// </summary>
    public string area = "A1";

    /// <summary>
    /// Altitude of the site, in metres.
    /// </summary>
    public double altitude;

    public bool IsProtectedFromWind { get; set; }
}
