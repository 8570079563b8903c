/*
 * Template base for gantry component builders. Build creates a Member and fills it in a fixed
 * order: section and material, geometry, name, optional roll, fixed points on Y and Z,
 * characteristics and own weight. It then asks the subclass for ULS and SLS contexts using the
 * finished member length. Subclasses supply the geometry, name, fixed points, characteristics and
 * contexts through the abstract members, and the protected helpers pass straight to
 * GantryBuckling.
 */
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Core;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>
/// Classe de base — fournit l'utilitaire <see cref="Build"/> et les utilitaires d'intervalles et de contextes SLS
/// partagés par toutes les stratégies de composants, réduisant la duplication.
/// </summary>
public abstract class GantryMemberBase<TInput> : IGantryMemberBuilder<TInput>
    where TInput : IGantryInput
{
    /// <summary>
    /// As a static field of a generic class, there is one instance per closed TInput type, shared
    /// by all builders of that type.
    /// </summary>
    protected static readonly MemberDirector Director = new();

    public abstract GantryMemberType MemberType { get; }
    public abstract string GetMemberName(TInput input);
    /// <summary>
    /// Build reads only points[0] and points[1], so at least two points are needed.
    /// </summary>
    public abstract List<Point> GetPoints(TInput input, double xPos, double angleRad, RoofingInput roofing);
    public abstract IEnumerable<Characteristic> GetCharacteristics(TInput input, double angleRad, RoofingInput roofing);
    public abstract double[] GetFixedPointsY(TInput input, double angleRad, RoofingInput roofing);
    public abstract double[] GetFixedPointsZ(TInput input, double angleRad, RoofingInput roofing);
    public abstract SteelVerificationMemberContext GetULSContext(TInput input, double angleRad, RoofingInput roofing, double memberLength);
    public abstract SlsMemberContext GetSLSContext(TInput input, double angleRad, RoofingInput roofing, double memberLength);

    /// <summary>Applique optionnellement un angle de roll (défaut : aucun).</summary>
    protected virtual void ApplyRoll(Member member, TInput input, double angleRad) { }

    /// <summary>
    /// Squelette commun : crée le Member, applique section/matériau,
    /// points, fixations, caractéristiques, poids propre et contextes d'analyse.
    /// </summary>
    public virtual MemberParameters Build(
        TInput input, double xPos, double angleRad,
        RoofingInput roofing, MemberSectionInput sectionData)
    {
        var member = new Member();

        var section = SteelSection.GetByTypeAndName(sectionData.Section.ProfileType, sectionData.Section.Name);
        var material = SteelMaterial.GetByNameAndStandard(sectionData.Material.Name, sectionData.Material.Standard);

        var points = GetPoints(input, xPos, angleRad, roofing);
        // Unlike the bracing diagonals, intermediate nodes are added here.
        Director.SetPointsDataLinear(member, points[0], points[1], section, material, addNodes: true);
        Director.SetName(member, GetMemberName(input));
        // Roll runs after the geometry exists, and the base version does nothing.
        ApplyRoll(member, input, angleRad);

        Director.SetFixedPoint(member, GetFixedPointsY(input, angleRad, roofing), axisY: true);
        Director.SetFixedPoint(member, GetFixedPointsZ(input, angleRad, roofing), axisY: false);
        Director.SetCharacteristics(member, GetCharacteristics(input, angleRad, roofing));
        Director.AddForce(member, new OwnWeight());

        // The length is read after all setup, so both contexts see the final member.
        double memberLength = member.GetMemberLength();
        return new MemberParameters(
            member,
            GetULSContext(input, angleRad, roofing, memberLength),
            GetSLSContext(input, angleRad, roofing, memberLength),
            MemberType: MemberType);
    }

    protected static List<IntervalBuckling> BuildBucklingIntervals(double[] fixedPoints, double span)
        => GantryBuckling.BuildIntervals(fixedPoints, span);

    protected static List<IntervalLateralBuckling> BuildLateralBucklingIntervals(double[] fixedPoints, double span)
        => GantryBuckling.BuildLateralIntervals(fixedPoints, span);

    protected static List<IntervalDisplacements> BuildDisplacementIntervals(double[] fixedPoints, double span)
        => GantryBuckling.BuildIntervalsSLS(fixedPoints, span);

    protected static SlsMemberContext BuildColumnSlsContext(double memberLength)
        => GantryBuckling.BuildColumnSlsContext(memberLength);

    /// <summary>
    /// Braces use the column-brace SLS context from GantryBuckling.
    /// </summary>
    protected static SlsMemberContext BuildBraceSlsContext(double memberLength)
        => GantryBuckling.BuildColumnBraceSlsContext(memberLength);

    protected static SlsMemberContext BuildBeamSlsContext(double[] fixedY, double[] fixedZ, double span)
        => GantryBuckling.BuildBeamSlsContext(fixedY, fixedZ, span);
}
