using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Core.StructureDesign.SLS;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.API.Services;

/// <summary>
/// Représente une barre dans un portique. Encapsule le <see cref="SteelVerificationMember"/>
/// avec l'identité métier (type de composant, indices).
/// </summary>
public sealed class GantryVerificationMember
{
    /// <summary>
    /// The member type is nullable because some members carry no known component type.
    /// </summary>
    public GantryVerificationMember(
        SteelVerificationMember verification,
        GantryMemberType? memberType,
        int gantryIndex,
        int purlinVersantIndex)
    {
        Verification = verification;
        MemberType = memberType;
        GantryIndex = gantryIndex;
        // The versant index is stored for every member, but it only has meaning for purlins and
        // rails.
        PurlinVersantIndex = purlinVersantIndex;
    }

    /// <summary>Vérification Eurocode complète de l'élément.</summary>
    public SteelVerificationMember Verification { get; }

    /// <summary>Type du composant du portique, s'il est connu.</summary>
    public GantryMemberType? MemberType { get; }

    /// <summary>Index du portique auquel appartient cette barre.</summary>
    public int GantryIndex { get; }

    /// <summary>Index du versant de roulement (significatif pour les pannes/lisses uniquement).</summary>
    public int PurlinVersantIndex { get; }

    /// <summary>
    /// The members below forward to the wrapped verification, so their values always match it.
    /// </summary>
    public string Name => Verification.Name;
    public double Length => Verification.Length;
    public Member Member => Verification.Member;
    public SteelVerificationMemberContext Context => Verification.Context;
    public SlsMemberContext SLSContext => Verification.SLSContext;
    public ResultEurocode3Format Results => Verification.Results;
    public IReadOnlyList<double> AllEpsilons => Verification.AllEpsilons;
    public ResultFormat AllResults => Verification.AllResults;
    public Dictionary<
        (DisplacementLimitState LimitState, DisplacementFrame Frame),
        Dictionary<string, Dictionary<double, DisplacementValue>>> Displacements
        => Verification.Displacements;

    public GoverningUlsVerification GetGoverningUlsVerification() => Verification.GetGoverningUlsVerification();
    public GoverningSlsVerification GetGoverningSlsVerification() => Verification.GetGoverningSlsVerification();
    public Dictionary<string, GoverningCriterion> GetGoverningUlsCriteria() => Verification.GetGoverningUlsCriteria();
    public SteelSectionVerificationULS GetUlsVerificationAt(string combination, double position) => Verification.GetUlsVerificationAt(combination, position);
    public SlsAllVerifications GetSlsVerificationAt(string combination, double position) => Verification.GetSlsVerificationAt(combination, position);
}
