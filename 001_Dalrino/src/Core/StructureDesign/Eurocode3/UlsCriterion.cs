namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Critères ELU d'EN 1993-1-1 vérifiés en chaque position.</summary>
public enum UlsCriterion
{
    /// <summary>6.2.3</summary>
    Tension,
    /// <summary>6.2.4</summary>
    Compression,
    /// <summary>6.2.6, effort tranchant selon y</summary>
    ShearY,
    /// <summary>6.2.6, effort tranchant selon z</summary>
    ShearZ,
    /// <summary>6.2.5, flexion autour de y</summary>
    BendingY,
    /// <summary>6.2.5, flexion autour de z</summary>
    BendingZ,
    /// <summary>6.2.8 et 6.2.9, flexion, effort tranchant et effort normal combinés</summary>
    CombinedSection,
    /// <summary>6.3.1, flambement autour de y</summary>
    FlexuralBucklingY,
    /// <summary>6.3.1, flambement autour de z</summary>
    FlexuralBucklingZ,
    /// <summary>6.3.1.4, flambement par torsion ou flexion-torsion</summary>
    TorsionalBuckling,
    /// <summary>6.3.2, déversement</summary>
    LateralTorsionalBuckling,
    /// <summary>6.3.3 (6.61)</summary>
    InteractionY,
    /// <summary>6.3.3 (6.62)</summary>
    InteractionZ
}
