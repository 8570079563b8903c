namespace Dalrino.Core.Load;

/// <summary>
/// Permanent area loads on the roof surface in Pa: the roofing and the safety equipment.
/// </summary>
public sealed class PermanentLoad(double roofing, double security)
{
    public double GetPermanentLoad() => roofing + security;
}
