/*
 * Describes the butterfly gantry column as a member running from the bottom of the footing up to
 * the beam junction. It marks where the brace and the beams attach, fixes the base in all six
 * degrees of freedom, and turns the section a quarter turn. It also supplies the buckling and
 * serviceability contexts. The brace assembly position it computes matches the brace's lower end
 * at HeightBraceColumn.
 */
using System.Collections.Generic;
using Dalrino.Core.Services;
using Dalrino.Core;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.Utils;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Contracts.StructureDesign;

namespace Dalrino.API.Services
{
    public sealed class ButterflyGantryColumn
        : GantryMemberBase<ButterflyCanopyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.Column;

        public override string GetMemberName(ButterflyCanopyGantryInput input) => "C";

        /// <summary>
        /// The base is placed at -FootingDepth, so the member length includes the embedded depth.
        /// </summary>
        public override List<Point> GetPoints(
            ButterflyCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
        {
            return
            [
                new Point(xPos, 0, -input.FootingDepth),
                new Point(xPos, 0,  input.HeightAtJunction),
            ];
        }

        public override IEnumerable<Characteristic> GetCharacteristics(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            // Relative positions are measured from the footing bottom over the full length.
            // Example: FootingDepth 1, HeightAtJunction 4 and HeightBraceColumn 2.5 give 3.5 / 5 =
            // 0.7. The sum must be nonzero, or this becomes a division by zero.
            double totalLength    = input.HeightAtJunction + input.FootingDepth;
            double posBraceColumn = (input.HeightBraceColumn + input.FootingDepth) / totalLength;

            // The brace assembly point is added whatever the connection types are.
            return
            [
                new AssemblyChar(posBraceColumn),
                new AssemblyChar(1), // junction
                new SupportChar(0, new DegreesOfFreedom
                {
                    IsTranslationXReleased = false,
                    IsTranslationYReleased = false,
                    IsTranslationZReleased = false,
                    IsRotationXReleased    = false,
                    IsRotationYReleased    = false,
                    IsRotationZReleased    = false,
                })
            ];
        }

        /// <summary>
        /// Only the base counts as a restraint point on either axis.
        /// </summary>
        public override double[] GetFixedPointsY(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            return [0];
        }

        public override double[] GetFixedPointsZ(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
        {
            return [0];
        }

        protected override void ApplyRoll(
            Member member, ButterflyCanopyGantryInput input, double angleRad)
        {
            // Rolls the section by 90 degrees whatever the slope angle is.
            Director.SetRoll(member, Calculator.ToRadians(90));
        }

        public override SteelVerificationMemberContext GetULSContext(
            ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {
            // The K = 2 interval is used for both flexural axes and the K = 1 interval only for
            // torsion. All intervals cover the whole member.
            var y = new IntervalBuckling
            {
                K      = 2,
                Start  = 0,
                End    = 1,
                Length = memberLength,
            };
            var z = new IntervalBuckling
            {
                K      = 1,
                Start  = 0,
                End    = 1,
                Length = memberLength,
            };
            var lt = new IntervalLateralBuckling(
                sectionLength: memberLength,
                cm1: 1.0,
                cm2: 1.0,
                K:   1.0,
                end: 1.0,
                start: 0.0);

            return new SteelVerificationMemberContext
            {
                BucklingY                  = [y],
                BucklingZ                  = [y],
                BucklingTorsion            = [z],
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
            // Uses the shared column serviceability rules from the base class, driven by length
            // alone.
            return BuildColumnSlsContext(memberLength);
        }
    }
}
