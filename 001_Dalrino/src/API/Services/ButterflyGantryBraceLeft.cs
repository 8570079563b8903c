/*
 * Models the left brace as a member running from a point on the left beam to the column at
 * HeightBraceColumn, with both ends in the plane x = xPos. Its restraints sit only at its two
 * ends, and its ULS context is a single full-length interval built from memberLength rather than
 * from a gutter length.
 */
namespace Dalrino.API.Services;

using System;
using System.Collections.Generic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

public sealed class ButterflyGantryBraceLeft : GantryMemberBase<ButterflyCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.BraceLeft;

    public override string GetMemberName(ButterflyCanopyGantryInput input) => "Gantry brace left";

    public override List<Point> GetPoints(ButterflyCanopyGantryInput input, double xPos,
        double angleRad, RoofingInput roofing)
    {
        double h = input.HeightAtJunction;
        // The beam end lies leftBrace from the junction on the left beam's line, which puts it
        // BraceShiftLeft from the console tip, where ButterflyGantryBeamLeft places its brace
        // assembly.
        double leftBrace = roofing.Plates[0].Slope - input.BraceShiftLeft -
                            roofing.Plates[0].CantileverIntegrationSystemLeft;
        Point pointBrace = new Point(xPos,
            -leftBrace * Math.Cos(angleRad),
            h - leftBrace * Math.Sin(angleRad));
        Point pointColumn = new Point(xPos, 0.0, input.HeightBraceColumn);
        return [pointBrace, pointColumn];
    }

    /// <summary>
    /// Both ends get the same IsHinged flags: Direction.Positive at 0, the beam end, and
    /// Direction.Negative at 1, the column end.
    /// </summary>
    public override IEnumerable<Characteristic> GetCharacteristics(ButterflyCanopyGantryInput input,
        double angleRad, RoofingInput roofing)
        => new List<Characteristic>
        {
            new HingeChar(new IsHinged(true, true, true, false), 0.0, Direction.Positive),
            new HingeChar(new IsHinged(true, true, true, false), 1.0, Direction.Negative)
        };

    public override double[] GetFixedPointsY(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        => [0.0, 1.0];

    public override double[] GetFixedPointsZ(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        => [0.0, 1.0];

    public override SteelVerificationMemberContext GetULSContext(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing, double memberLength)
    {
        // Every buckling check spans the whole brace with K = 1.0 between its end restraints. The
        // force is declared Neutral, while both beams use Destabilising.
        IntervalBuckling interval = new IntervalBuckling { K = 1.0, Start = 0.0, End = 1.0, Length = memberLength };
        IntervalBuckling torsion = new IntervalBuckling { K = 1.0, Start = 0.0, End = 1.0, Length = memberLength };
        IntervalLateralBuckling lateral = new IntervalLateralBuckling(memberLength, 1.0, 1.0, 1.0, 1.0, 0.0);
        return new SteelVerificationMemberContext
        {
            BucklingY = [interval],
            BucklingZ = [interval],
            BucklingTorsion = [torsion],
            LateralBucklingUp = [lateral],
            LateralBucklingDown = [lateral],
            IsStabilisingForce = Dalrino.Contracts.StructureDesign.StabilisingForceType.Neutral,
            LateralBucklingType = Dalrino.Contracts.StructureDesign.LateralBucklingType.Default,
            interactionInstabilityType = Dalrino.Contracts.StructureDesign.InteractionInstabilitiesType.NotConcerned
        };
    }

    public override SlsMemberContext GetSLSContext(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing, double memberLength)
        => BuildBraceSlsContext(memberLength);
}
