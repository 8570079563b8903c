/*
 * Declares three option enums with no explicit values, so each member's integer value is its
 * zero-based position in declaration order.
 */
namespace Dalrino.Contracts.StructureDesign
{
    public enum InteractionInstabilitiesType
    {
        AnnexA, 
        AnnexB,
        NotConcerned
    }

    public enum StabilisingForceType
    {
        Stabilising,
        Neutral,
        Destabilising
    }

    public enum LateralBucklingType
    {
        Default,
        CorrectedLateralBuckling,
        NotConcerned
    }
}
