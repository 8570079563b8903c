/*
 * Describes the left diagonal brace of a double-canopy gantry. GetPoints runs it from a point on
 * the inclined roof line down to the column axis, and GetCharacteristics hinges both ends and adds
 * an assembly at each one. The fixed-point methods mark only the two ends as held, and the ULS and
 * SLS methods give buckling and deflection settings over the whole member length. Its end point
 * uses the same column-axis formula and brace height as DoubleGantryColumn, so a change to one
 * geometry formula means checking the other classes.
 */
using System;
using System.Collections.Generic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services
{
    /// <summary>
    /// Brace gauche d'un portique double canopée
    /// </summary>
    public sealed class DoubleGantryBraceLeft : GantryMemberBase<DoubleCanpyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.BraceLeft;

        public override string GetMemberName(DoubleCanpyGantryInput input) => "Diagonale portique double versant gauche";

        public override List<Point> GetPoints(DoubleCanpyGantryInput input, double xPos,
            double angleRad, RoofingInput roofing)
        {
            // Effective slope length: the Slope of the first plate minus the cantilever
            // integration lengths on both sides. Only Plates[0] is read.
            var totalSlope = roofing.Plates[0].Slope
                                - roofing.Plates[0].CantileverIntegrationSystemLeft
                                - roofing.Plates[0].CantileverIntegrationSystemRight;

            // Y position of the column axis: half the effective slope, projected by cos(angle)
            // onto the negative side. For example, slope 10 at angle 0 gives −5.
            double Z_Column = -Math.Cos(angleRad) * totalSlope / 2; // axe du poteau

            // Distance along the roof from the origin to the brace start. For example, slope 10
            // with ShiftLeftBrace 2 gives 8.
            double lenghtBrace = (totalSlope - input.ShiftLeftBrace);
            // The start lies on the line z = ReferenceHeight + AddedHeight − tan(angle)·y, the
            // same relation DoubleGantryColumn uses for its top. With length 8 at angle 0 it is y
            // = −8 at height ReferenceHeight + AddedHeight.
            double yStart = -lenghtBrace * Math.Cos(angleRad);
            double zStart = roofing.ReferenceHeight
                            + roofing.AddedHeight
                            + Math.Sin(angleRad) * lenghtBrace;
            // The end sits on the column axis (for example −5 + ShiftColumn) at HeightBraceColumn,
            // the same height that DoubleGantryColumn.GetA turns into its assembly ratio.
            double yEnd = Z_Column + input.ShiftColumn;
            double zEnd = input.HeightBraceColumn;


            // The roof point comes first, so ratio 0 is the roof end. The right brace uses the
            // opposite order.
            return
            [
                new Point(xPos, yStart, zStart),
                new Point(xPos, yEnd, zEnd)
            ];
        }

        public override IEnumerable<Characteristic> GetCharacteristics(DoubleCanpyGantryInput input,
            double angleRad, RoofingInput roofing)
        {
            var isHReleasedExtremity = new IsHinged(true, true, true, false);
            var isHReleased = new IsHinged(true, true, true, false);
            // Both ends get the same hinge releases and an assembly at ratios 0 and 1. The hinge
            // at the start points Positive and the one at the end points Negative.
            var points = new List<Characteristic>
            {
                new HingeChar(isHReleasedExtremity,0, Direction.Positive),
                new AssemblyChar(0),
                new AssemblyChar(1),
                new HingeChar(isHReleased,1,Direction.Negative),
            };
            return points;
        }

        public override double[] GetFixedPointsY(
            DoubleCanpyGantryInput input,
            double angleRad,
            RoofingInput roofing)
        {
            // Only the two ends are held, and the Z method gives the same result.
            return [0.0, 1.0];
        }

        public override double[] GetFixedPointsZ(
            DoubleCanpyGantryInput input,
            double angleRad,
            RoofingInput roofing)
        {
            return [0.0, 1.0];
        }
        public override SteelVerificationMemberContext GetULSContext(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing,
            double memberLength)
        {
            // Flexural buckling uses K = 1 over the full span 0–1, with the whole member length.
            var bucklingContextY = new IntervalBuckling
            {
                K = 1,  // self-gov
                Start = 0,
                End = 1,
                Length = memberLength,
            };

            var bucklingTorsionalContext = new IntervalBuckling
            {
                K = 1,  // self-gov
                Start = 0,
                End = 1,
                Length = memberLength,
            };


            var LateralBucklingDownContext = new IntervalLateralBuckling(memberLength);

            List<IntervalBuckling> bucklingY = [bucklingContextY];
            // Z reuses the same interval instance as Y, so both axis lists hold one shared object.
            List<IntervalBuckling> bucklingZ = [bucklingContextY];
            List<IntervalBuckling> bucklingTorsion = [bucklingTorsionalContext];
            // One lateral-buckling list serves as both the Up and the Down entry below.
            List<IntervalLateralBuckling> lateralBucklingDown = [LateralBucklingDownContext];



            return new SteelVerificationMemberContext
            {
                BucklingY = bucklingY,
                BucklingZ = bucklingZ,
                BucklingTorsion = bucklingTorsion,
                LateralBucklingUp = lateralBucklingDown,
                LateralBucklingDown = lateralBucklingDown,
                IsStabilisingForce = Contracts.StructureDesign.StabilisingForceType.Neutral,
                LateralBucklingType = Contracts.StructureDesign.LateralBucklingType.Default,
                interactionInstabilityType = Contracts.StructureDesign.InteractionInstabilitiesType.NotConcerned,

            };

        }
        /// <summary>
        /// Deflection settings come from BuildBraceSlsContext, which receives only the member
        /// length.
        /// </summary>
        public override SlsMemberContext GetSLSContext(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing,
            double memberLength) => BuildBraceSlsContext(memberLength);
    }
}
