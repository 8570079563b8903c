namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Coefficients partiels EN 1993-1-1 6.1 (valeurs recommandées par défaut).</summary>
public sealed class SteelResistanceCoefficient
{
    public double GammaM0 { get; init; } = 1.0;
    public double GammaM1 { get; init; } = 1.0;
    public double GammaM2 { get; init; } = 1.25;
}
