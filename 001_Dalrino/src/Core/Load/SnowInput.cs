namespace Dalrino.Core.Load;

/// <summary>
/// Snow data of the site: region of the French national annex (A1 ... E), altitude in metres and
/// whether the site is sheltered from the wind.
/// </summary>
public sealed class SnowInput
{
    public string area = "A1";
    public double altitude;
    public bool IsProtectedFromWind { get; set; }
}
