/*
 * Describes the sloped main girder of a single-column canopy gantry, with positions given as
 * fractions from 0 at its raised far end to 1 at the reference end. Purlin fractions i/(n−1) and
 * the column and brace junction fractions from GetFixedPointsInternalZ feed both the assembly
 * characteristics and the fixed-point arrays. GetULSContext and GetSLSContext turn those arrays
 * into buckling and deflection intervals. Changing a fraction formula therefore moves joints and
 * restraints together.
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
using System.Linq;

namespace Dalrino.API.Services;

public sealed class SimpleGantryBeam : GantryMemberBase<SimpleCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.Beam;

    public override string GetMemberName(SimpleCanopyGantryInput input) => SR.MainGirder;

    public override List<Point> GetPoints(SimpleCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        // Usable length L is the plate slope minus both cantilevers; every method repeats this
        // expression, so they must change together.
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        // The first point is the high end, set back by L·cos(angle) and raised by L·sin(angle);
        // the second is the reference end at 0 on the second coordinate, which is why fraction 0
        // means the high end.
        return new List<Point>
        {
            new Point(xPos, -d_memberLength * Math.Cos(angleRad), roofing.AddedHeight + roofing.ReferenceHeight + d_memberLength * Math.Sin(angleRad)),
            new Point(xPos, 0, roofing.ReferenceHeight + roofing.AddedHeight)
        };
    }

    public override IEnumerable<Dalrino.Core.Characteristic> GetCharacteristics(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        var fracPos = GetFixedPointsInternalZ(input, angleRad, roofing);
        // Spacing of the purlin fractions; 4 purlins give 0, 1/3, 2/3 and 1.
        double tmpPasD = 1d / (roofing.Plates[0].NumberPurlin - 1);
        var chars = new List<Dalrino.Core.Characteristic>();
        chars.AddRange(fracPos.Select(f => new Dalrino.Core.AssemblyChar(f)));
        chars.AddRange(Enumerable.Range(0, roofing.Plates[0].NumberPurlin).Select(i => new Dalrino.Core.AssemblyChar((i * tmpPasD))));
        return chars;
    }

    public override double[] GetFixedPointsY(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        double d_l1 = -Math.Cos(angleRad) * d_memberLength / 2 + input.ShiftColumn;
        // Converts the column coordinate d_l1 to a girder fraction measured from the high end, t =
        // 1 + y/(L·cos). With ShiftColumn 0, y = −L·cos/2 and t = 0.5.
        double d_l2 = 1 + d_l1 / (Math.Cos(angleRad) * d_memberLength);
        double tmpPasD = 1d / (roofing.Plates[0].NumberPurlin - 1);

        // Distinct drops the column fraction only when it exactly equals a purlin fraction.
        return Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
            .Select(i => i * tmpPasD)
            .Append(d_l2)
            .Distinct()
            .OrderBy(x => x)
            .ToArray();
    }

    public override double[] GetFixedPointsZ(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        // Adds the high end at 0 to the brace and column fractions.
        return GetFixedPointsInternalZ(input, angleRad, roofing)
            .Append(0)
            .Distinct()
            .OrderBy(x => x)
            .ToArray();
    }

    public override SteelVerificationMemberContext GetULSContext(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        double d_length = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
        double[] tmpFracPosZ = GetFixedPointsZ(input, angleRad, roofing);
        double[] tmpFracPosY = GetFixedPointsY(input, angleRad, roofing);
        double[] scl = GetFixedPointsInternal(input, angleRad, roofing);

        // The pairing is crossed: buckling about Y and lateral buckling downward use the brace and
        // column points, buckling about Z uses purlins and column, and lateral buckling upward
        // uses every purlin.
        return new SteelVerificationMemberContext
        {
            BucklingY = BuildBucklingIntervals(tmpFracPosZ, d_length),
            BucklingZ = BuildBucklingIntervals(tmpFracPosY, d_length),
            BucklingTorsion = BuildBucklingIntervals(tmpFracPosZ, d_length),
            LateralBucklingUp = BuildLateralBucklingIntervals(scl, d_length),
            LateralBucklingDown = BuildLateralBucklingIntervals(tmpFracPosZ, d_length),
            IsStabilisingForce = StabilisingForceType.Destabilising,
            LateralBucklingType = LateralBucklingType.Default,
            interactionInstabilityType = InteractionInstabilitiesType.NotConcerned,
        };
    }

    public override SlsMemberContext GetSLSContext(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        double d_length = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight;
        return BuildBeamSlsContext(GetFixedPointsY(input, angleRad, roofing), GetFixedPointsZ(input, angleRad, roofing), d_length);
    }

    /// <summary>
    /// Returns the brace and column fractions sorted, with an exact duplicate removed, so the list
    /// holds one or two values.
    /// </summary>
    internal static List<double> GetFixedPointsInternalZ(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double d_memberLength = roofing.Plates[0].Slope
            - roofing.Plates[0].CantileverIntegrationSystemLeft
            - roofing.Plates[0].CantileverIntegrationSystemRight;

        double d_l1 = -Math.Cos(angleRad) * d_memberLength / 2 + input.ShiftColumn;
        double d_l2 = 1 + d_l1 / (Math.Cos(angleRad) * d_memberLength);

        // Mirrors the brace geometry: a left brace meets the girder BraceShift from the high end,
        // a right one BraceShift from the reference end; with L = 6 and BraceShift 1.5 that gives
        // 0.25 or 0.75.
        double d_l3 = input.IsLeftBrace ? input.BraceShift / d_memberLength : (d_memberLength - input.BraceShift) / d_memberLength;

        var sc = new List<double>() { d_l3, d_l2 };
        var coll = sc.Distinct().ToList();
        return coll.OrderBy(p => p).ToList();
    }

    public List<Point> GetPurlinAssemblyPoints(SimpleCanopyGantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        var points = GetPoints(input, xPos, angleRad, roofing);
        double tmpPasD = 1d / (roofing.Plates[0].NumberPurlin - 1);
        // Interpolates between the two ends at each purlin fraction; the strategy places cleats at
        // these points.
        return Enumerable.Range(0, roofing.Plates[0].NumberPurlin).Select(i => points[0].Interpolate(points[1], i * tmpPasD)).ToList();
    }

    private static double[] GetFixedPointsInternal(SimpleCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double tmpPasD = 1d / (roofing.Plates[0].NumberPurlin - 1);
        return Enumerable.Range(0, roofing.Plates[0].NumberPurlin).Select(i => i * tmpPasD).Distinct().OrderBy(x => x).ToArray();
    }
}
