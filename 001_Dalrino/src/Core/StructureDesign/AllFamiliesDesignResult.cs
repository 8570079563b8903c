using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core.StructureDesign;

/// <summary>
/// Résultat d'une famille : section retenue (null pour une famille vide ou sans candidat), taux
/// ELU et ELS (estimé) obtenus et nombre d'essais de chaque phase. Passed est faux quand aucun
/// candidat ne passe : la section est alors le candidat le plus lourd.
/// </summary>
public sealed record FamilyDesignResult(SteelSection? Section, bool Passed, double UlsRatio, double SlsRatio, int UlsIterations, int SlsIterations);

/// <summary>Un résultat par famille, dans l'ordre des familles.</summary>
public sealed class AllFamiliesDesignResult
{
    public List<FamilyDesignResult> Families { get; } = new();
}
