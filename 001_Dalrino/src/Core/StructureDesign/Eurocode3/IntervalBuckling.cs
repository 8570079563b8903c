namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Intervalle de flambement entre deux maintiens : positions 0..1, longueur (m), Lcr = K·Length.
/// </summary>
public sealed class IntervalBuckling
{
    public double K { get; set; } = 1;
    public double Start { get; set; }
    public double End { get; set; } = 1;
    public double Length { get; set; }

    public bool Contains(double position) => position >= Start - 1e-9 && position <= End + 1e-9;
}
