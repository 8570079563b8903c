/*
 * Describes the right diagonal brace of a double-canopy gantry. GetPoints runs it from the column
 * axis at HeightBraceColumn up to a point on the inclined roof line, at distance ShiftRightBrace
 * from the origin. The other methods give hinged ends, assemblies at both ends, held ends only, K
 * = 1 buckling over the whole length and brace deflection settings. It matches
 * DoubleGantryBraceLeft except for the roof point and the point order, and it shares its
 * column-axis formula with DoubleGantryColumn.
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
    /// Brace droite d'un portique double canopée
    /// </summary>
    public sealed class DoubleGantryBraceRight : GantryMemberBase<DoubleCanpyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.BraceRight;

        public override string GetMemberName(DoubleCanpyGantryInput input) => "Diagonale portique double versant droit";


        public override List<Point> GetPoints(DoubleCanpyGantryInput input, double xPos,
            double angleRad, RoofingInput roofing)
        {
            // Effective slope, read from Plates[0] only: Slope minus both cantilever integration
            // lengths.
            var totalSlopeRoofing = roofing.Plates[0].Slope
                                - roofing.Plates[0].CantileverIntegrationSystemLeft
                                - roofing.Plates[0].CantileverIntegrationSystemRight;

            // Y position of the column axis before ShiftColumn is added. With an effective slope
            // of 10 at angle 0 it is −5.
            double Z_Column = -Math.Cos(angleRad) * totalSlopeRoofing / 2;

            // The column end comes first, so ratio 0 is at the column. For s = ShiftRightBrace,
            // the roof point (−s·cos, ReferenceHeight + AddedHeight + s·sin) lies on the same
            // inclined line as the column top. For example, s = 1.5 at angle 0 gives y = −1.5 at
            // ReferenceHeight + AddedHeight.
            return
            [
                new Point(xPos, Z_Column + input.ShiftColumn, input.HeightBraceColumn),
                new Point(xPos, -input.ShiftRightBrace * Math.Cos(angleRad), roofing.ReferenceHeight + roofing.AddedHeight + Math.Sin(angleRad) * input.ShiftRightBrace)
            ];
        }

        public override IEnumerable<Characteristic> GetCharacteristics(DoubleCanpyGantryInput input,
            double angleRad, RoofingInput roofing)
        {
            var isHReleasedExtremity = new IsHinged(true, true, true, false);
            var isHReleased = new IsHinged(true, true, true, false);

            // The hinge at the start points Positive and the one at the end points Negative, with
            // identical releases, plus assemblies at ratios 0 and 1. Because the point order is
            // the reverse of the left brace, ratio 0 here is the column end.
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
            // The brace is held at both ends only, in both axes.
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
            // K = 1 over the whole length for flexure. The same instance goes into both the Y and
            // the Z list.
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

            // One lateral-buckling interval over the member length, shared by the Up and Down
            // entries.
            var lateralBucklingContext = new IntervalLateralBuckling(memberLength);

            List<IntervalBuckling> bucklingY = [bucklingContextY];
            List<IntervalBuckling> bucklingZ = [bucklingContextY];
            List<IntervalBuckling> bucklingTorsion = [bucklingTorsionalContext];
            List<IntervalLateralBuckling> lateralBuckling = [lateralBucklingContext];


            return new SteelVerificationMemberContext
            {
                BucklingY = bucklingY,
                BucklingZ = bucklingZ,
                BucklingTorsion = bucklingTorsion,
                LateralBucklingUp = lateralBuckling,
                LateralBucklingDown = lateralBuckling,
                IsStabilisingForce = Contracts.StructureDesign.StabilisingForceType.Neutral,
                LateralBucklingType = Contracts.StructureDesign.LateralBucklingType.Default,
                interactionInstabilityType = Contracts.StructureDesign.InteractionInstabilitiesType.NotConcerned,
            };
        }
        /// <summary>
        /// The deflection settings are built the same way as for the left brace, from the member
        /// length alone.
        /// </summary>
        public override SlsMemberContext GetSLSContext(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing,
            double memberLength) => BuildBraceSlsContext(memberLength);
    }
}
