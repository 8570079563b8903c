namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Vérification ELU déterminante d'une barre (Ratio 0 et Verification null sans résultat).</summary>
public sealed record GoverningUlsVerification(string Combination, double Position, SteelSectionVerificationULS? Verification)
{
    public double Ratio => Verification?.Ratio ?? 0;
    public UlsCriterion? Criterion => Verification?.GoverningCriterion;
}
