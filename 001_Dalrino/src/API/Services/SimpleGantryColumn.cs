/*
 * Builds the canopy's vertical column, running from the footing depth below zero up to where it
 * meets the girder line. GetClosingFactor locates the brace junction as a fraction of that height.
 * GetCharacteristics places joints at that fraction and at the top, with a hinge at the top and a
 * support at the foot. Positions use the same usable girder length and column offset as the beam
 * and brace, so changing one formula without the others detaches the members.
 */
using Dalrino.Core;
using System;
using System.Collections.Generic;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.Localization;
using Dalrino.Contracts.Utils;

namespace Dalrino.API.Services;

public sealed class SimpleGantryColumn : GantryMemberBase<SimpleCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.Column;

    public override string GetMemberName(SimpleCanopyGantryInput input) => SR.Column;

    public override List<Point> GetPoints(SimpleCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        double zCol = -Math.Cos(angleRad) * d_memberLength / 2 + input.ShiftColumn;
        // Height of the girder line at the column: the girder passes through reference plus added
        // height at 0 and rises by tan(angle) per unit toward negative values. With angle 0 the
        // top is simply at reference plus added height.
        double yCol = roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(angleRad) * zCol;

        return new List<Point>
        {
            new Point(xPos, zCol, -input.FootingDepth),
            new Point(xPos, zCol, yCol)
        };
    }

    public override IEnumerable<Dalrino.Core.Characteristic> GetCharacteristics(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double d_closingFac = GetClosingFactor(input, angleRad, roofing);
        // At the foot every translation and rotation flag is false, while the top gets a hinge
        // with the pattern false, true, true, false.
        return new List<Dalrino.Core.Characteristic>
        {
            new Dalrino.Core.AssemblyChar(d_closingFac),
            new Dalrino.Core.AssemblyChar(1),
            new Dalrino.Core.HingeChar(new IsHinged(false, true, true, false), 1, Direction.Negative),
            new Dalrino.Core.SupportChar(0, new DegreesOfFreedom
            {
                IsTranslationXReleased = false,
                IsTranslationYReleased = false,
                IsTranslationZReleased = false,
                IsRotationXReleased = false,
                IsRotationYReleased = false,
                IsRotationZReleased = false
            })
        };
    }

    /// <summary>
    /// A single zero entry, so the only restraint point is the foot.
    /// </summary>
    public override double[] GetFixedPointsY(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing) => new double[1];
    public override double[] GetFixedPointsZ(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing) => new double[1];

    protected override void ApplyRoll(Dalrino.Core.Member member, SimpleCanopyGantryInput input, double angleRad)
    {
        // Rolls the member by a fixed 90 degrees, whatever the roof angle.
        Director.SetRoll(member, Calculator.ToRadians(90.0));
    }

    public override SteelVerificationMemberContext GetULSContext(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        // K = 2 for buckling in both planes, which share this interval object, while torsion uses
        // K = 1.
        var intervalY = new IntervalBuckling { K = 2, Start = 0, End = 1, Length = memberLength };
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
        return BuildColumnSlsContext(memberLength);
    }

    internal static double GetClosingFactor(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        double zCol = -Math.Cos(angleRad) * d_memberLength / 2 + input.ShiftColumn;
        // Full column height measured from the foot, so the brace height and this total share the
        // same origin.
        double yColAll = roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(angleRad) * zCol + input.FootingDepth;
        // Fraction of the column length at which the brace attaches; with footing depth 1, top at
        // 4 and HeightBraceColumn 2.5, it is 3.5 / 5 = 0.7.
        return (input.HeightBraceColumn + input.FootingDepth) / yColAll;
    }
}
