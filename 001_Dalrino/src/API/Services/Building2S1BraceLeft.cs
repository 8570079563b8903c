/*
 * Describes the left brace ("Contrefiche(Gauche)") as a straight two-point member. It runs from a
 * point on the left roof slope down to a point at HeightBraceColumnLeft, level in Y with the left
 * end of the rafter. Both ends are hinged and fixed. Its ULS context uses one full-length interval
 * with K = 1, and its SLS context comes from the base helper.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

public sealed class Building2S1BraceLeft : GantryMemberBase<Building2S1GantryInput>
{
    private readonly MemberFamily? _family;

    public Building2S1BraceLeft(MemberFamily? family = null) => _family = family;

    public override GantryMemberType MemberType => GantryMemberType.BraceLeft;

    public override string GetMemberName(Building2S1GantryInput input) => "Contrefiche(Gauche)";

    public override List<Dalrino.Core.Point> GetPoints(Building2S1GantryInput input, double xPos, double angleRad, Contracts.UI.RoofingInput roofing)
    {
        var h = input.HeightAtJunction;

        // Example: a left slope of 6 and BraceShiftLeft 1.5 give braceEaveL 4.5. When angleRad
        // equals the left plate angle, this is the rafter point at Building2S1Beam's left brace t.
        double cantileverL = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double braceEaveL = cantileverL - input.BraceShiftLeft;

        var pBraceL = new Dalrino.Core.Point(xPos, -braceEaveL * Math.Cos(angleRad), h - braceEaveL * Math.Sin(angleRad));
        // The column end sits at the rafter's left-end Y but at the brace column height, not on
        // the slope.
        var pColumnL = new Dalrino.Core.Point(xPos, -cantileverL * Math.Cos(angleRad), input.HeightBraceColumnLeft);

        return [pBraceL, pColumnL];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing)
    {
        // Both ends are assembly points released by hinges with all four flags set, one at t = 0
        // and one at t = 1.
        return
        [
            new AssemblyChar(0),
            new HingeChar(new IsHinged(true, true, true, true), 0, Direction.Positive),
            new HingeChar(new IsHinged(true, true, true, true), 1, Direction.Negative),
            new AssemblyChar(1)
        ];
    }

    public override double[] GetFixedPointsY(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing) => [0, 1];

    public override double[] GetFixedPointsZ(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing) => [0, 1];

    public override SteelVerificationMemberContext GetULSContext(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing, double memberLength)
    {
        // Buckling about both axes and lateral buckling use the whole member length with factor 1,
        // since only the two hinged ends restrain it.
        var bucklingY = new IntervalBuckling { K = 1, Start = 0, End = 1, Length = memberLength };
        var bucklingZ = new IntervalBuckling { K = 1, Start = 0, End = 1, Length = memberLength };
        var lateralBuckling = new IntervalLateralBuckling(memberLength, 1, 1, 1, 1, 0);

        return new SteelVerificationMemberContext
        {
            BucklingY = [bucklingY],
            BucklingZ = [bucklingY],
            BucklingTorsion = [bucklingZ],
            LateralBucklingUp = [lateralBuckling],
            LateralBucklingDown = [lateralBuckling],
            IsStabilisingForce = _family?.StabilisingForce ?? StabilisingForceType.Neutral,
            LateralBucklingType = _family?.LateralBuckling ?? LateralBucklingType.Default,
            interactionInstabilityType = _family?.InteractionInstabilities ?? default,
            VerificationProfileOverride = _family?.VerificationProfileOverride
        };
    }

    public override SlsMemberContext GetSLSContext(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing, double memberLength)
        => BuildBraceSlsContext(memberLength);
}
