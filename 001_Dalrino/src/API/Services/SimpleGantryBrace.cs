/*
 * Builds the single diagonal brace between the column and the girder, on the left or right side
 * depending on IsLeftBrace. Its girder end uses the same usable length and BraceShift offset as
 * the beam's brace fraction. Its column end sits at HeightBraceColumn, the height the column's
 * closing factor is computed from. Both ends are hinged and the member is restrained only at its
 * ends, so each stability check is one interval over the full length.
 */
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;
using System;
using System.Collections.Generic;
using Dalrino.Contracts.Localization;

namespace Dalrino.API.Services;

public sealed class SimpleGantryBrace : GantryMemberBase<SimpleCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.Brace;

    public override string GetMemberName(SimpleCanopyGantryInput input) => input.IsLeftBrace ? SR.LeftBrace : SR.RightBrace;

    public override List<Point> GetPoints(SimpleCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        // Column position, the same formula the beam and column use, so the brace lands on the
        // column line.
        double zCol = -Math.Cos(angleRad) * d_memberLength / 2 + input.ShiftColumn;

        Point p1, p2;
        if (input.IsLeftBrace)
        {
            // A left brace meets the girder L − BraceShift from the reference end, which is
            // BraceShift from the high end.
            double braceLength = d_memberLength - input.BraceShift;
            p1 = new Point(xPos, -braceLength * Math.Cos(angleRad), roofing.ReferenceHeight + roofing.AddedHeight + Math.Sin(angleRad) * braceLength);
            p2 = new Point(xPos, zCol, input.HeightBraceColumn);
        }
        else
        {
            // A right brace runs from the column up to the girder, meeting it BraceShift from the
            // reference end.
            p1 = new Point(xPos, zCol, input.HeightBraceColumn);
            p2 = new Point(xPos, -input.BraceShift * Math.Cos(angleRad), roofing.ReferenceHeight + roofing.AddedHeight + Math.Sin(angleRad) * input.BraceShift);
        }

        return new List<Point> { p1, p2 };
    }

    public override IEnumerable<Dalrino.Core.Characteristic> GetCharacteristics(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        // Both ends get the same hinge release pattern, at fraction 0 with Direction.Positive and
        // at 1 with Direction.Negative.
        return new List<Dalrino.Core.Characteristic>
        {
            new Dalrino.Core.HingeChar(new IsHinged(true, true, true, false), 0, Direction.Positive),
            new Dalrino.Core.HingeChar(new IsHinged(true, true, true, false), 1, Direction.Negative),
        };
    }

    /// <summary>
    /// Restraints exist only at the two ends, giving one unbraced span.
    /// </summary>
    public override double[] GetFixedPointsY(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing) => new[] { 0d, 1d };
    public override double[] GetFixedPointsZ(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing) => new[] { 0d, 1d };

    public override SteelVerificationMemberContext GetULSContext(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        // K = 1 over the whole member length passed in; BucklingZ reuses this same interval
        // object.
        var intervalY = new IntervalBuckling { K = 1, Start = 0, End = 1, Length = memberLength };
        var intervalTors = new IntervalBuckling { K = 1, Start = 0, End = 1, Length = memberLength };
        var lateralBucklingInterval = new IntervalLateralBuckling(memberLength, 1, 1, 1, 1, 0);

        return new SteelVerificationMemberContext
        {
            BucklingY = new List<IntervalBuckling> { intervalY },
            BucklingZ = new List<IntervalBuckling> { intervalY },
            BucklingTorsion = new List<IntervalBuckling> { intervalTors },
            LateralBucklingUp = new List<IntervalLateralBuckling> { lateralBucklingInterval },
            LateralBucklingDown = new List<IntervalLateralBuckling> { lateralBucklingInterval },
            IsStabilisingForce = StabilisingForceType.Neutral,
            LateralBucklingType = LateralBucklingType.Default,
            interactionInstabilityType = InteractionInstabilitiesType.NotConcerned,
        };
    }

    public override SlsMemberContext GetSLSContext(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        return BuildBraceSlsContext(memberLength);
    }
}
