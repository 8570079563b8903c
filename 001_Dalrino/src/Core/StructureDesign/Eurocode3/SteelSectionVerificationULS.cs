namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Vérification ELU d'une combinaison en une position : classe, résistances, coefficients
/// de réduction et taux de travail par critère.
/// </summary>
public sealed class SteelSectionVerificationULS
{
    public string Combination { get; init; } = string.Empty;
    public double Position { get; init; }
    public int Class { get; init; }
    public double NRd { get; init; }
    public double VyRd { get; init; }
    public double VzRd { get; init; }
    public double MyRd { get; init; }
    public double MzRd { get; init; }
    public double ChiY { get; set; } = 1;
    public double ChiZ { get; set; } = 1;
    public double ChiT { get; set; } = 1;
    public double ChiLT { get; set; } = 1;
    /// <summary>Moment critique de déversement (infini si le déversement n'est pas vérifié).</summary>
    public double Mcr { get; set; } = double.PositiveInfinity;
    public (double kyy, double kyz, double kzy, double kzz) K { get; set; }

    /// <summary>Taux de travail (sollicitation / résistance) de chaque critère vérifié.</summary>
    public Dictionary<UlsCriterion, double> Ratios { get; } = new();

    public double Ratio => Ratios.Count == 0 ? 0 : Ratios.Values.Max();
    public UlsCriterion GoverningCriterion => Ratios.MaxBy(kv => kv.Value).Key;
}
