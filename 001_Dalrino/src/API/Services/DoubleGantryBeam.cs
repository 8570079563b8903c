/*
 * Models the sloped beam of a double canopy gantry for analysis. Positions along the beam are
 * fractions from 0 at its first point to 1 at the point on the axis y = 0. Purlins are evenly
 * spaced, while the left brace, column and right brace positions come from shift distances. These
 * fractions become assembly points, restraint sets for each axis, and the buckling and
 * serviceability contexts. GetPurlinAssemblyPoints turns the purlin fractions into 3D points.
 * Every length here is the first plate's slope minus both of its cantilevers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;

namespace Dalrino.API.Services
{
    public sealed class DoubleGantryBeam : GantryMemberBase<DoubleCanpyGantryInput>
    {
        public override GantryMemberType MemberType => GantryMemberType.Beam; 

        public override string GetMemberName(DoubleCanpyGantryInput input) => "PRCC";

        /// <summary>
        /// The first point is mlength·cos back along y and mlength·sin above the reference plus
        /// added height, and the second point sits at y = 0 at that base height. Example: slope 6
        /// and cantilevers 0.5 each give mlength 5, so at 0 rad the ends are (x, -5, h) and (x, 0,
        /// h).
        /// </summary>
        public override List<Point> GetPoints(
            DoubleCanpyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
        {
            double mlength = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            return
            [
                new Point(xPos, -mlength * Math.Cos(angleRad), roofing.AddedHeight + roofing.ReferenceHeight + mlength * Math.Sin(angleRad)),
                new Point(xPos, 0, roofing.ReferenceHeight + roofing.AddedHeight)
            ];
        }

        public override IEnumerable<Characteristic> GetCharacteristics(
            DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing)
        {
            var realPosition = ComputeShiftPositions(input, angleRad, roofing);
            // Needs at least two purlins: with one, 1/0 gives infinity and 0·infinity gives NaN.
            // Example: 5 purlins give 0, 0.25, 0.5, 0.75 and 1.
            double posLength = 1.0 / (roofing.Plates[0].NumberPurlin - 1);

            // Unlike the fixed-point arrays, this list keeps duplicates between the brace/column
            // positions and the purlin positions.
            var chars = new List<Characteristic>();
            chars.AddRange(realPosition.Select(p => new AssemblyChar(p)));
            chars.AddRange(Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
                .Select(i => new AssemblyChar(i * posLength)));

            return chars;
        }

        public override double[] GetFixedPointsY(
            DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing)
        {
            double length = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            // The column offset is measured horizontally from the beam's mid-point and then mapped
            // to a fraction of the horizontal projection. Example: length 6, angle 0 and
            // ShiftColumn 0.6 give posColumn -2.4 and posColumn_rel 0.6, while ShiftColumn 0 gives
            // 0.5.
            double posColumn = -Math.Cos(angleRad) * length / 2 + input.ShiftColumn;
            double posColumn_rel = 1 + posColumn / (Math.Cos(angleRad) * length);
            double posLength = 1.0 / (roofing.Plates[0].NumberPurlin - 1);

            // Distinct removes only exact duplicates, so a column fraction that differs from a
            // purlin fraction by rounding stays a separate point.
            return Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
                .Select(i => i * posLength)
                .Append(posColumn_rel)
                .Distinct()
                .OrderBy(a => a)
                .ToArray();
        }

        public override double[] GetFixedPointsZ(
            DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing)
        {
            // Returns the brace and column fractions plus the beam start, sorted.
            return ComputeShiftPositions(input, angleRad, roofing)
                .Append(0)
                .Distinct()
                .OrderBy(a => a)
                .ToArray();
        }

        public override SteelVerificationMemberContext GetULSContext(
            DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {

            // Intervals use this recomputed length, not the memberLength argument.
            double mlength = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            var y = GetFixedPointsZ(input, angleRad, roofing);
            var z = GetFixedPointsY(input, angleRad, roofing);
            var lt = GetRealPositionMember_up(input, angleRad, roofing);


            // BucklingY and torsion use the brace and column points, and BucklingZ uses the purlin
            // and column points. LateralBucklingUp uses only the purlin positions, and
            // LateralBucklingDown uses the brace and column set.
            return new SteelVerificationMemberContext
            {
                BucklingY                  = BuildBucklingIntervals(y, mlength),
                BucklingZ                  = BuildBucklingIntervals(z, mlength),
                BucklingTorsion            = BuildBucklingIntervals(y, mlength),
                LateralBucklingUp          = BuildLateralBucklingIntervals(lt, mlength),
                LateralBucklingDown        = BuildLateralBucklingIntervals(y, mlength),
                IsStabilisingForce         = StabilisingForceType.Destabilising,
                LateralBucklingType        = LateralBucklingType.Default,
                interactionInstabilityType = InteractionInstabilitiesType.NotConcerned,
            };
        }

        public override SlsMemberContext GetSLSContext(
            DoubleCanpyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        {
            double length = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            var fixedY = GetFixedPointsY(input, angleRad, roofing);
            var fixedZ = GetFixedPointsZ(input, angleRad, roofing);
            return BuildBeamSlsContext(fixedY, fixedZ, length);
        }

        //   Logique métier
        internal static List<double> ComputeShiftPositions(DoubleCanpyGantryInput c, double angleRad, RoofingInput roofing)
        {
            double length = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            double posColumn = -Math.Cos(angleRad) * length / 2 + c.ShiftColumn;
            double posColumn_rel = 1 + posColumn / (Math.Cos(angleRad) * length);

            // Braces are placed by distance along the beam, while the column uses its horizontal
            // projection. Example: length 5 with ShiftLeftBrace 1 and ShiftRightBrace 1 gives 0.2
            // and 0.8.
            return [c.ShiftLeftBrace / length, posColumn_rel, (length - c.ShiftRightBrace) / length];
        }

        public List<Point> GetPurlinAssemblyPoints(
            DoubleCanpyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
        {
            var anchor = GetPoints(input, xPos, angleRad, roofing);
            double posLength = 1.0 / (roofing.Plates[0].NumberPurlin - 1);

            // Produces one point per purlin, at the same fractions used in GetCharacteristics.
            return Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
                .Select(i => anchor[0].Interpolate(anchor[1], i * posLength))
                .ToList();
        }

        /// <summary>
        /// Returns the purlin fractions alone; they are already increasing, so Distinct and OrderBy
        /// leave them unchanged.
        /// </summary>
        private static double[] GetRealPositionMember_up(DoubleCanpyGantryInput c, double angleRad, RoofingInput roofing)
        {
            double posLength = 1.0 / (roofing.Plates[0].NumberPurlin - 1);
            return Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
                .Select(i => i * posLength)
                .Distinct()
                .OrderBy(a => a)
                .ToArray();

        }
    }
}
