namespace Dalrino.Core.Load;

/// <summary>
/// Wind data of the site: region of the French national annex (1 to 4), orography c0, season,
/// direction and probability factors of vb, and the reference height z in metres.
/// </summary>
public sealed class WindInputProject
{
    public int area = 2;
    public double orographyCoefficient = 1;
    public double seasonCoefficient = 1;
    public double directionCoefficient = 1;
    public double probabilityCoefficient = 1;
    public double heightZ = 5;
}
