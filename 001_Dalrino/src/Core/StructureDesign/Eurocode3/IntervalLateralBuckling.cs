namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Intervalle de déversement : longueur (m), coefficients C1 et C2 du moment critique,
/// facteur de longueur K (k = kw) et positions 0..1.
/// </summary>
public sealed class IntervalLateralBuckling
{
    public IntervalLateralBuckling(double sectionLength, double cm1 = 1, double cm2 = 1, double K = 1, double end = 1, double start = 0)
    {
        Length = sectionLength;
        C1 = cm1;
        C2 = cm2;
        this.K = K;
        End = end;
        Start = start;
    }

    public double Length { get; }
    public double C1 { get; }
    public double C2 { get; }
    public double K { get; }
    public double Start { get; }
    public double End { get; }

    public bool Contains(double position) => position >= Start - 1e-9 && position <= End + 1e-9;
}
