using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core.StructureDesign;

/// <summary>
/// Section retenue pour une famille : null pour une famille vide ou sans candidat, le candidat le
/// plus lourd quand aucun ne passe.
/// </summary>
public sealed record FamilyDesignResult(SteelSection? Section);

/// <summary>Un résultat par famille, dans l'ordre des familles.</summary>
public sealed class AllFamiliesDesignResult
{
    public List<FamilyDesignResult> Families { get; } = new();
}
