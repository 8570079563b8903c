using Dalrino.Contracts.SectionParameter;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.Core.StructureDesign;

/// <summary>
/// Famille de dimensionnement : barres qui recevront la même section, choisie parmi Candidates.
/// FeMembers (dans l'ordre de Members) porte les résultats d'une analyse déjà faite ; vide, le
/// dimensionnement calcule la structure formée des barres de toutes les familles.
/// </summary>
public sealed class MemberFamily
{
    public IReadOnlyList<Member> Members { get; init; } = [];
    public IReadOnlyList<FiniteElementMember> FeMembers { get; init; } = [];
    public SteelMaterial? Material { get; init; }
    public SteelVerificationMemberContext? UlsContext { get; init; }
    public SlsMemberContext? SlsContext { get; init; }
    public IReadOnlyList<SteelSection> Candidates { get; init; } = [];
    /// <summary>Famille sans dimensionnement : ses barres ne servent qu'à l'analyse.</summary>
    internal bool IsVoid { get; private init; }

    public static MemberFamily Void(IReadOnlyList<Member> members, IReadOnlyList<FiniteElementMember> feMembers)
        => new() { Members = members, FeMembers = feMembers, IsVoid = true };
}
