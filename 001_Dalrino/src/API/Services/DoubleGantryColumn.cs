/*
 * Describes the central column of a double-canopy gantry. GetPoints runs it vertically from the
 * bottom of the footing up to the inclined roof line at the column axis. GetCharacteristics clamps
 * the bottom, hinges the top and places the brace assembly at ratio A, and the remaining methods
 * set its roll, buckling lengths and deflection limits. GetA derives A from the same axis and
 * height formulas that GetPoints and the brace classes use, so the brace end and the assembly
 * point coincide only while these formulas stay in step.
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
    /// Poteau central d'un portique central double canopée
    /// Encastré dans la fondation, articulé à la pyramide
    /// </summary>
    public sealed class DoubleGantryColumn : GantryMemberBase<DoubleCanpyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.Column;

        public override string GetMemberName(DoubleCanpyGantryInput input) => "Poteau central portique double canopée";

        public override List<Core.Point> GetPoints(DoubleCanpyGantryInput input,
            double xPos, double angleRad, RoofingInput roofing)
        {
            // Effective slope: the Slope of the first plate minus both cantilever integration
            // lengths.
            var totalSlope = roofing.Plates[0].Slope
                            - roofing.Plates[0].CantileverIntegrationSystemLeft
                            - roofing.Plates[0].CantileverIntegrationSystemRight;
            // Despite its name, this value becomes the Y coordinate of both points. For example,
            // slope 10 at angle 0 with ShiftColumn 0.5 gives −4.5.
            double xColumn = -Math.Cos(angleRad) * totalSlope / 2 + input.ShiftColumn;

            return new List<Core.Point>
            {
                new Core.Point(xPos,   xColumn, -input.FootingDepth),
                new Core.Point(xPos, xColumn,
                    roofing.ReferenceHeight + roofing.AddedHeight
                    - Math.Tan(angleRad) * xColumn)
            };
        }

        public override IEnumerable<Characteristic> GetCharacteristics(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing)
        {
            var A = GetA(input, angleRad, roofing);

            // The list holds three entries. The brace assembly sits at ratio A, and a top hinge
            // points Negative with IsHinged(false, true, true, false). A support at ratio 0 holds
            // every translation, every rotation and warping.
            var points = new List<Characteristic>
            {
                new AssemblyChar(A),
                new HingeChar(new IsHinged(false,true,true,false),1,Direction.Negative),
                new SupportChar(0, new DegreesOfFreedom
                {
                    IsTranslationXReleased = false,
                    IsTranslationYReleased = false,
                    IsTranslationZReleased = false,
                    IsRotationXReleased = false,
                    IsRotationYReleased = false,
                    IsRotationZReleased = false,
                    IsWarpingReleased = false,
                }
                )
            };
            return points;
        }

        public override double[] GetFixedPointsY(
            DoubleCanpyGantryInput input,
            double angleRad,
            RoofingInput roofing)
        {
            // Only the clamped base is listed as held; the top, at ratio 1, is not.
            return [0.0];
        }

        public override double[] GetFixedPointsZ(
            DoubleCanpyGantryInput input,
            double angleRad,
            RoofingInput roofing)
        {
            return [0.0];
        }
        /// <summary>
        /// The roll is a fixed 90 degrees, whatever the input and angle.
        /// </summary>
        protected override void ApplyRoll(Member member, DoubleCanpyGantryInput input, double angleRad)
            => Director.SetRoll(member, Calculator.ToRadians(90));

        public override SteelVerificationMemberContext GetULSContext(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {
            // Flexure uses K = 2 over the whole length, and the same instance goes into both the Y
            // and the Z list. Torsion below keeps K = 1.
            var bucklingContext = new IntervalBuckling
            {
                K = 2,  // self-gov
                Start = 0,
                End = 1,
                Length = memberLength,
            };

            var bucklingY = new List<IntervalBuckling> { bucklingContext };

            var bucklingZ = new List<IntervalBuckling> { bucklingContext };

            var bucklingTorsion = new List<IntervalBuckling>
                {
                    new()
                    {
                        K = 1,  // self-gov
                        Start = 0,
                        End = 1,
                        Length = memberLength,
                    }
                };

            // One lateral-buckling interval, placed in two separate lists for Up and Down.
            var lateralBucklingContext = new IntervalLateralBuckling(memberLength);

            var lateralBucklingUp = new List<IntervalLateralBuckling>() { lateralBucklingContext };

            var lateralBucklingDown = new List<IntervalLateralBuckling>() { lateralBucklingContext };

            return new SteelVerificationMemberContext
            {
                BucklingY = bucklingY,
                BucklingZ = bucklingZ,
                BucklingTorsion = bucklingTorsion,
                LateralBucklingUp = lateralBucklingUp,
                LateralBucklingDown = lateralBucklingDown,
                IsStabilisingForce = Contracts.StructureDesign.StabilisingForceType.Neutral,
                LateralBucklingType = Contracts.StructureDesign.LateralBucklingType.Default,
                interactionInstabilityType = Contracts.StructureDesign.InteractionInstabilitiesType.NotConcerned,
            };
        }
        /// <summary>
        /// Uses BuildColumnSlsContext: one interval held at both ends, dividers 200 and 250, and
        /// self-weight included.
        /// </summary>
        public override SlsMemberContext GetSLSContext(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing,
            double memberLength) => BuildColumnSlsContext(memberLength);

        /// <summary>
        /// Returns the ratio along the column where the brace meets it: the brace end height,
        /// measured from the footing bottom, divided by the column length. The column length is the
        /// top height from GetPoints plus FootingDepth. For example, FootingDepth 1,
        /// HeightBraceColumn 3 and a top at 4 give A = (3 + 1)/(4 + 1) = 0.8. A zero column length
        /// divides by zero and gives an infinite or NaN ratio.
        /// </summary>
        internal static double GetA(DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing)
        {
            var totalSlope = roofing.Plates[0].Slope
                            - roofing.Plates[0].CantileverIntegrationSystemLeft
                            - roofing.Plates[0].CantileverIntegrationSystemRight;

            var xBottomAssemblyPole = -Math.Cos(angleRad) * totalSlope / 2 + input.ShiftColumn;
            var zTopPole = roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(angleRad) * xBottomAssemblyPole + input.FootingDepth;
            var A = (input.HeightBraceColumn + input.FootingDepth) / zTopPole;
            return A;
        }
    }
}
