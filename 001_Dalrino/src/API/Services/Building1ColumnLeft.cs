/*
 * Models the left column of the Building 1 frame as a two-point member running from its buried
 * base up to the rafter. Its head lands exactly where the rafter places its left column-head
 * station. The base is a support whose translations are always fixed; its rotations are fixed only
 * when the bracing foundation type is Fixed. The buckling factors come from the constructor and
 * cover the full length, with K=1 for torsion. Roll is 0 or 90 degrees depending on
 * IsUsualOrientationColumn.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>
/// kBucklingY and kBucklingZ become the K factors of the single Y and Z buckling intervals in
/// GetULSContext.
/// </summary>
public sealed class Building1ColumnLeft(double kBucklingY, double kBucklingZ) : GantryMemberBase<Building1GantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.Column;

    public override string GetMemberName(Building1GantryInput input) => "Poteau Gauche";

    public override List<Point> GetPoints(Building1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        var density = roofing.Plates[0];
        // Subtracting ColumnHeadShiftLeft from the rafter's reduced length puts the head
        // ColumnHeadShiftLeft in from the rafter's raised end. Example: reduced length 10, shift
        // 1, angle 0 → head at Y=-9, which is the rafter's station 0.1.
        double slope = density.Slope - density.CantileverIntegrationSystemLeft - density.CantileverIntegrationSystemRight - input.ColumnHeadShiftLeft;
        double x = -slope * Math.Cos(angleRad);
        double z = roofing.ReferenceHeight + roofing.AddedHeight+slope * Math.Sin(angleRad);
        // The base sits DepthColumnLeft below zero and is offset in Y by ColumnShiftLeft, so a
        // non-zero shift inclines the column.
        return new()
        {
            new Point(xPos, x + input.ColumnShiftLeft, -input.DepthColumnLeft),
            new Point(xPos, x ,  z )
        };
    }

    public override IEnumerable<Characteristic> GetCharacteristics(Building1GantryInput input, double angleRad, RoofingInput roofing)
    {
        // The points list starts at the base, so the support goes at station 0 and the assembly to
        // the rafter at station 1.
        bool b = roofing.Contreventement.FoundationType == FoundationType.Fixed;
        return new List<Characteristic>
        {
            new AssemblyChar(1),
            new SupportChar(0, new DegreesOfFreedom()
            {
                IsTranslationXReleased = false,
                IsTranslationYReleased = false,
                IsTranslationZReleased = false,
                IsRotationXReleased = !b,
                IsRotationYReleased = !b,
                IsRotationZReleased = !b
            })
        };
    }

    /// <summary>
    /// A single station at 0, used by both restraint directions.
    /// </summary>
    public override double[] GetFixedPointsY(Building1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];
    public override double[] GetFixedPointsZ(Building1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];

    protected override void ApplyRoll(Member member, Building1GantryInput input, double angleRad)
        => Director.SetRoll(member, input.IsUsualOrientationColumn ? 0 : Calculator.ToRadians(90));

    // ── Couche ULS ────────────────────────────────────────────────────────────
    public override SteelVerificationMemberContext GetULSContext(
        Building1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        var bucklingY = new IntervalBuckling { K = kBucklingY, Start = 0, End = 1, Length = memberLength };
        var bucklingZ = new IntervalBuckling { K = kBucklingZ, Start = 0, End = 1, Length = memberLength };
        var bucklingT = new IntervalBuckling { K = 1, Start = 0, End = 1, Length = memberLength };
        // One lateral buckling interval over the whole length, shared by both the up and down
        // directions.
        var lateral   = new IntervalLateralBuckling(memberLength, 1, 1, 1, 1, 0);

        return new SteelVerificationMemberContext
        {
            BucklingY                   = [bucklingY],
            BucklingZ                   = [bucklingZ],
            BucklingTorsion             = [bucklingT],
            LateralBucklingUp           = [lateral],
            LateralBucklingDown         = [lateral],
            IsStabilisingForce          = StabilisingForceType.Neutral,
            LateralBucklingType         = LateralBucklingType.CorrectedLateralBuckling,
            interactionInstabilityType = InteractionInstabilitiesType.AnnexA
        };
    }

    // ── Couche SLS ────────────────────────────────────────────────────────────
    public override SlsMemberContext GetSLSContext(
        Building1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        => BuildColumnSlsContext(memberLength);
}
