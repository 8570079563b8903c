/*
 * Describes the right-hand brace of a butterfly canopy gantry as an analysis member, giving its
 * two end points, hinge characteristics at both ends, restraint positions, and the buckling and
 * serviceability contexts used in verification. Its geometry comes from the gantry input and the
 * second roofing plate. Its lower end meets the column at the same HeightBraceColumn the column
 * marks as an assembly point. ButterflyGantryStrategy builds it only when the right connection
 * type is a brace.
 */
using System;
using System.Collections.Generic;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core.Services;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Core.StructureDesign;


namespace Dalrino.API.Services
{
    public sealed class ButterflyGantryBraceRight
        : GantryMemberBase<ButterflyCanopyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.BraceRight;

        public override string GetMemberName(ButterflyCanopyGantryInput input) => "BR";

        /// <summary>
        /// The upper end lies on the right beam line, braceLength along the slope from the
        /// junction, and the lower end sits on the column axis at HeightBraceColumn. Example: slope
        /// 6, BraceShiftRight 1 and cantilever 0.5 give braceLength 4.5, so at angle 0 p0 is (xPos,
        /// 4.5, height).
        /// </summary>
        public override List<Point> GetPoints(
            ButterflyCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
        {
            double height = input.HeightAtJunction;
            // Index 1 is the right plate, so roofing needs at least two plates.
            double slope  = roofing.Plates[1].Slope;
            double braceShiftRight = input.BraceShiftRight;
            double cantileverRight = roofing.Plates[1].CantileverIntegrationSystemRight;
            double braceLength    = slope - braceShiftRight - cantileverRight;

            var p0 = new Point(xPos, braceLength * Math.Cos(angleRad), height - braceLength * Math.Sin(angleRad));
            var p1 = new Point(xPos, 0,                               input.HeightBraceColumn);

            return [p0, p1];
        }

        public override IEnumerable<Characteristic> GetCharacteristics(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            // Both ends get the same hinge pattern: position 0 with the positive direction and
            // position 1 with the negative direction.
            return
            [
                new HingeChar(new IsHinged(true, true, true, false), 0,  Direction.Positive),
                new HingeChar(new IsHinged(true, true, true, false), 1,  Direction.Negative),
            ];
        }

        public override double[] GetFixedPointsY(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            return [0, 1]; // extrêmes du brace
        }

        public override double[] GetFixedPointsZ(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            return [0, 1];
        }

        /// <summary>
        /// Every interval spans the whole member (0 to 1) with K = 1, so no intermediate restraint
        /// shortens a buckling length. The uls interval serves both flexural axes and ls serves
        /// torsion.
        /// </summary>
        public override SteelVerificationMemberContext GetULSContext(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {
            var uls = new IntervalBuckling
            {
                K     = 1,
                Start = 0,
                End   = 1,
                Length = memberLength,
            };
            var ls = new IntervalBuckling
            {
                K     = 1,
                Start = 0,
                End   = 1,
                Length = memberLength,
            };
            var lt = new IntervalLateralBuckling(
                sectionLength:   memberLength,
                cm1:             1.0,
                cm2:             1.0,
                K:               1.0,
                end:             1.0,
                start:           0.0);

            return new SteelVerificationMemberContext
            {
                BucklingY                  = [uls],
                BucklingZ                  = [uls],
                BucklingTorsion            = [ls],
                LateralBucklingUp          = [lt],
                LateralBucklingDown        = [lt],
                IsStabilisingForce         = StabilisingForceType.Neutral,
                LateralBucklingType        = LateralBucklingType.Default,
                interactionInstabilityType = InteractionInstabilitiesType.NotConcerned,
            };
        }

        public override SlsMemberContext GetSLSContext(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {
            // Uses the shared brace serviceability rules from the base class, which depend only on
            // length.
            return BuildBraceSlsContext(memberLength);
        }
    }
}
