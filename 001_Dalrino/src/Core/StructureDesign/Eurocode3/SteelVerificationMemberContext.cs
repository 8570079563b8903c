using Dalrino.Contracts.StructureDesign;

namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Paramètres de vérification ELU d'une barre : intervalles de flambement (y, z, torsion),
/// intervalles de déversement (semelle supérieure / inférieure comprimée), position de la charge,
/// méthode de déversement et méthode d'interaction (EN 1993-1-1 6.3).
/// </summary>
public sealed class SteelVerificationMemberContext
{
    public List<IntervalBuckling> BucklingY { get; set; } = new();
    public List<IntervalBuckling> BucklingZ { get; set; } = new();
    public List<IntervalBuckling> BucklingTorsion { get; set; } = new();
    /// <summary>Déversement quand la semelle supérieure (+z local) est comprimée.</summary>
    public List<IntervalLateralBuckling> LateralBucklingUp { get; set; } = new();
    /// <summary>Déversement quand la semelle inférieure (-z local) est comprimée.</summary>
    public List<IntervalLateralBuckling> LateralBucklingDown { get; set; } = new();
    /// <summary>Position de la charge vis-à-vis du centre de cisaillement (zg de Mcr).</summary>
    public StabilisingForceType IsStabilisingForce { get; set; } = StabilisingForceType.Neutral;
    public LateralBucklingType LateralBucklingType { get; set; } = LateralBucklingType.Default;
    public InteractionInstabilitiesType interactionInstabilityType { get; set; } = InteractionInstabilitiesType.AnnexA;
    /// <summary>Type de profil utilisé pour la classe et les courbes à la place de celui de la section.</summary>
    public string? VerificationProfileOverride { get; set; }
}
