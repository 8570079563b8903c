/*
 * Builds the analysis members of a Building1 gantry from the typed gantry input and the roofing
 * model. It resolves steel sections and material, then derives a buckling factor for each column
 * from a column-plus-beam frame through AlphaCommon. It picks a second factor per column from the
 * foundation type, where a Palee foundation with a frame bracing computes it from that bracing's
 * own frame. It then builds the left column, the right column and the beam, appends cleats at the
 * beam's purlin points and applies the input colour. Static helpers expose the same geometry
 * without building members.
 */
using MathNet.Numerics.Statistics;
using Dalrino.API.Services;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign;
using Dalrino.Core.StructureDesign.Eurocode3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalrino.API.Services
{
    public sealed class Building1Strategy : IGantryStrategy
    {
        public GantryType Type => GantryType.Building1;

        public List<MemberParameters> Build(IGantryInput input, RoofingInput roofing)
        {
            // The cast throws InvalidCastException if the strategy receives any other IGantryInput
            // type.
            Building1GantryInput typedInput = (Building1GantryInput)input;
            IReadOnlyDictionary<GantryMemberType, MemberSectionInput> memberSections = typedInput.MembersSections;
            double position = roofing.GetXPosition(typedInput.SpanIndex);
            // Converts the first plate's angle from degrees to radians and drops the sign, so -10°
            // becomes about 0.1745 rad; Plates must hold at least one plate.
            double theta = Math.Abs(Math.PI / 180.0 * roofing.Plates[0].Angle);
            // Slope less both cantilever values, for example 12 - 0.5 - 0.5 = 11; this length
            // serves as the beam length in both column factors.
            double thicknessCantileverInclined = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
            // Despite the names, left holds the Beam section, top the Column section and bottom
            // the ColumnRight section; a missing dictionary key throws KeyNotFoundException.
            SteelSection left = SteelSection.GetByTypeAndName(memberSections[GantryMemberType.Beam].Section.ProfileType, memberSections[GantryMemberType.Beam].Section.Name);
            SteelSection top = SteelSection.GetByTypeAndName(memberSections[GantryMemberType.Column].Section.ProfileType, memberSections[GantryMemberType.Column].Section.Name);
            SteelSection bottom = SteelSection.GetByTypeAndName(memberSections[GantryMemberType.ColumnRight].Section.ProfileType, memberSections[GantryMemberType.ColumnRight].Section.Name);
            // Only the beam's material is resolved, and it is used for both column factor frames.
            SteelMaterial material = SteelMaterial.GetByNameAndStandard(memberSections[GantryMemberType.Beam].Material.Name,
                memberSections[GantryMemberType.Beam].Material.Standard);
            // Example: reference 5, added 0, length 11, head shift 1, theta 0.1745 (sin ≈ 0.1736),
            // depth 0.3 gives 5 + 10·0.1736 + 0.3 ≈ 7.04.
            double heightTopWithDepth = roofing.ReferenceHeight + roofing.AddedHeight + (thicknessCantileverInclined - typedInput.ColumnHeadShiftLeft) * Math.Sin(theta) + typedInput.DepthColumnLeft;
            // The right height rises only by the right head shift times sin theta, not by the beam
            // length.
            double heightBottomWithDepth = roofing.ReferenceHeight + roofing.AddedHeight + typedInput.ColumnHeadShiftRight * Math.Sin(theta) + typedInput.DepthColumnRight;
            FoundationType foundation = roofing.Contreventement.FoundationType;
            bool fixedSupport = foundation == FoundationType.Fixed;
            // Both calls share the beam length and section; only the column height and section
            // differ.
            double alphaTop = AlphaCommon(thicknessCantileverInclined, left, heightTopWithDepth, top, material, fixedSupport);
            double alphaBottom = AlphaCommon(thicknessCantileverInclined, left, heightBottomWithDepth, bottom, material, fixedSupport);



            // ===============beam support between columns============================================
            double alphaleft;
            double alpharight;
            // Takes the first bracing object, or null when the list is empty.
            ContreventementObject casingStructureRoofingBracing = roofing.Contreventement.Objects.Count > 0 ? roofing.Contreventement.Objects[0] : null;
            // The null-conditional keeps this null when there is no bracing object, which sends
            // control to the else branch.
            var beamsByFrameBracing = casingStructureRoofingBracing?.VerticalBracings.OfType<ContreventementPaleeCadre>().FirstOrDefault();
            if (foundation == FoundationType.Palee && beamsByFrameBracing != null)
            {
                // The null-forgiving operator is sound here because a non-null frame bracing
                // implies a non-null bracing object.
                int directionalPlateIndex = casingStructureRoofingBracing!.IndexCBV;
                // The frame length is the x distance between the span at IndexCBV and the next
                // one.
                double thicknessCantilevered = roofing.GetXPosition(directionalPlateIndex + 1) - roofing.GetXPosition(directionalPlateIndex);
                SteelSection leftTwo = SteelSection.GetByTypeAndName(beamsByFrameBracing.Beam.Section.ProfileType, beamsByFrameBracing.Beam.Section.Name);
                SteelSection topTwo = SteelSection.GetByTypeAndName(beamsByFrameBracing.ColumnLeft.Section.ProfileType, beamsByFrameBracing.ColumnLeft.Section.Name);
                SteelSection bottomTwo = SteelSection.GetByTypeAndName(beamsByFrameBracing.ColumnRight.Section.ProfileType, beamsByFrameBracing.ColumnRight.Section.Name);
                SteelMaterial materialTwo = SteelMaterial.GetByNameAndStandard(beamsByFrameBracing.Beam.Material.Name,
                    beamsByFrameBracing.Beam.Material.Standard);

                // Passing false selects the Auto buckling configuration for the bracing frame.
                alphaleft = AlphaCommon(thicknessCantilevered, leftTwo, heightTopWithDepth, topTwo, materialTwo, false);
                alpharight = AlphaCommon(thicknessCantilevered, leftTwo, heightBottomWithDepth, bottomTwo, materialTwo, false);
            }
            else
            {
                // 1.0 applies only to CroixDeSaintAndre; every other case, including Fixed and
                // Palee without a frame bracing, gets 2.0.
                double columnFixationStyle = foundation == FoundationType.CroixDeSaintAndre ? 1.0 : 2.0;


                alphaleft = columnFixationStyle;
                alpharight = columnFixationStyle;
            }

            // Kept in a variable because its purlin assembly points are reused for the cleats
            // below.
            var beam = new Building1Beam();
            // The order is left column, right column, beam, with cleats appended after.
            List<MemberParameters> member =
            [
                new Building1ColumnLeft(alphaTop , alphaleft).Build(typedInput, position, theta, roofing, memberSections[GantryMemberType.Column]),
                new Building1ColumnRight(alphaBottom, alpharight).Build(typedInput, position, theta, roofing, memberSections[GantryMemberType.ColumnRight]),
                beam.Build(typedInput, position, theta, roofing, memberSections[GantryMemberType.Beam])
                ];
            member.AddRange(
                CleatDirector.GetCleats(beam.GetPurlinAssemblyPoints(typedInput, position, theta, roofing), roofing, true).Select(member => new MemberParameters(member))
            );

            // ── ColorRgb from input ──
            foreach (var mp in member)
            {
                // Overwrites the colour on every member, cleats included.
                mp.ColorRgb = input.ColorRgb;
            }

            return member;
        }

        /// <summary>
        /// These helpers build throwaway members with 1.0 factors and return only their point
        /// lists.
        /// </summary>
        internal static List<Point> GetColumnLeftPoints(Building1GantryInput input, double position, double theta, RoofingInput roofing) { return new Building1ColumnLeft(1.0, 1.0).GetPoints(input, position, theta, roofing); }
        internal static List<Point> GetColumnRightPoints(Building1GantryInput input, double position, double theta, RoofingInput roofing) { return new Building1ColumnRight(1.0, 1.0).GetPoints(input, position, theta, roofing); }
        internal static List<Point> GetBeamPoints(Building1GantryInput input, double position, double theta, RoofingInput roofing) { return new Building1Beam().GetPoints(input, position, theta, roofing); }
        /// <summary>
        /// Both diagonal helpers delegate to the same call and return identical results.
        /// </summary>
        internal static List<(Point, Point)> GetBracingDiagonalPoints(LoadingPlate plate, RoofingInput roofing) { return CroixDeSaintAndreDirector.GetAllPointDiagonal(plate, roofing); }
        internal static List<(Point, Point)> GetCrossBracingDiagonalPoints(LoadingPlate plate, RoofingInput roofing) { return CroixDeSaintAndreDirector.GetAllPointDiagonal(plate, roofing); }

        /// <summary>
        /// Pairs the column tuple with the beam tuple in the last builder slot, passes null for the
        /// other three slots and returns the resulting Beta.
        /// </summary>
        private static double AlphaCommon(double length, SteelSection beamSection, double height, SteelSection columnSection, SteelMaterial material, bool fixedSupport = true)
        {
            // A fixed support uses the NcrChacificationLength configuration; otherwise it uses
            // Auto.
            var cCfg = fixedSupport ? BucklingMemberConfig.NcrChacificationLength : BucklingMemberConfig.Auto;
            var bucklingCommon = (
                (columnSection as IGeometry)!,
                (material as IMaterial)!,
               height,
                cCfg,
                Axis.Y
            );
            // The beam tuple always uses default(BucklingMemberConfig) and the Y axis, whatever
            // the support.
            double alpha = new BucklingGantry(
                BucklingGantryBuilder.Create(
                    bucklingCommon,
                    null,
                    null,
                    null,
                    (
                        (beamSection as IGeometry)!,
                        (material as IMaterial)!,
                        length,
                        default(BucklingMemberConfig),
                        Axis.Y
                    )
                )
            ).Beta;
            return alpha;
        }

        /// <summary>
        /// Points are computed at position 0, so they are independent of the span index.
        /// </summary>
        internal static List<Point[]> GetPurlinPoints(Building1GantryInput input, RoofingInput roofing)
        {
            double theta = Math.Abs(Math.PI / 180.0 * roofing.Plates[0].Angle);
            var pointsLeft = GetColumnLeftPoints(input, 0.0, theta, roofing);
            var pointsRight = GetColumnRightPoints(input, 0.0, theta, roofing);
            // Each array repeats point 0 twice and then point 1 twice, with x forced to 0; each
            // column list needs at least two points.
            List<Point[]> pointsPurline =
            [
                     [new Point(0.0, pointsLeft[0].Y, pointsLeft[0].Z), new Point(0.0, pointsLeft[0].Y, pointsLeft[0].Z), new Point(0.0, pointsLeft[1].Y, pointsLeft[1].Z), new Point(0.0, pointsLeft[1].Y, pointsLeft[1].Z)],
                     [new Point(0.0, pointsRight[0].Y, pointsRight[0].Z), new Point(0.0, pointsRight[0].Y, pointsRight[0].Z), new Point(0.0, pointsRight[1].Y, pointsRight[1].Z), new Point(0.0, pointsRight[1].Y, pointsRight[1].Z)],
                ];

            // Returns two arrays, the left column's first, then the right column's.
            return pointsPurline;
        }
    }
}
