namespace Dalrino.Core.Load;

/// <summary>
/// Permanent area loads on the roof surface in Pa: the roofing and the safety equipment.
/// </summary>
public sealed class PermanentLoad(double roofing, double security)
{
    public double Roofing { get; } = roofing;
    public double Security { get; } = security;

    public double GetPermanentLoad() => Roofing + Security;
}
