namespace Dalrino.Core.StructureDesign.SLS;

/// <summary>Vérification ELS déterminante d'une barre (Ratio 0 et Verification null sans résultat).</summary>
public sealed record GoverningSlsVerification(string Combination, double Position, string Axis, SlsAxisVerification? Verification)
{
    public double Ratio => Verification?.Ratio ?? 0;
}
