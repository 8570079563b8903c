/*
 * Models the sloped rafter of the Building 1 portal frame as a two-point member and derives its
 * assembly stations, restraint stations and Eurocode 3 buckling and SLS contexts, all from the
 * first roofing plate. Each method works on a reduced length: the plate's Slope minus both
 * cantilever integration lengths. Stations are fractions of that length running from the raised
 * end (0) to the Y=0 end (1). Purlins are spaced evenly. The two column-head stations come from
 * BuildPurlinAndPlankStations. GetULSContext and GetSLSContext call GetFixedPointsY/Z, so any
 * change to the stations flows into the buckling intervals.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>Traverse portique Building 1.</summary>
public sealed class Building1Beam : GantryMemberBase<Building1GantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.Beam;

    public override string GetMemberName(Building1GantryInput input) => "Traverse Building 1";

    /// <summary>
    /// The first point is the raised end, placed the reduced length back along the roof angle. The
    /// second point sits at Y=0 at ReferenceHeight+AddedHeight. For example, a reduced length of 10
    /// at angle 0 gives (xPos, -10, H) and (xPos, 0, H).
    /// </summary>
    public override List<Point> GetPoints(Building1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        var density = roofing.Plates[0];
        // Example: Slope 12 with cantilevers of 1 and 1 gives a reduced length of 10. Every
        // station below is divided by this value, so it must be non-zero.
        double slope = density.Slope - density.CantileverIntegrationSystemLeft - density.CantileverIntegrationSystemRight;

        return new List<Point>
        {
            new(xPos, -slope * Math.Cos(angleRad),        roofing.AddedHeight + roofing.ReferenceHeight + slope * Math.Sin(angleRad)),
            new(xPos, 0, roofing.ReferenceHeight + roofing.AddedHeight)
        };
    }

    public override IEnumerable<Characteristic> GetCharacteristics(Building1GantryInput input, double angleRad, RoofingInput roofing)
    {
        // If a column-head station coincides with a purlin station, both AssemblyChars are kept,
        // because nothing is deduplicated across the two lists.
        var yStations = BuildPurlinAndPlankStations(input, angleRad, roofing);
        // Requires NumberPurlin ≥ 2. For example, 5 purlins give step 0.25 and stations 0, 0.25,
        // 0.5, 0.75 and 1, so the first and last purlins sit on the member ends.
        double step = 1.0 / (roofing.Plates[0].NumberPurlin - 1.0);

        var chars = new List<Characteristic>();
        chars.AddRange(yStations.Select(s => new AssemblyChar(s)));
        chars.AddRange(Enumerable.Range(0, roofing.Plates[0].NumberPurlin).Select(i => new AssemblyChar(i * step)));

        return chars;
    }

    /// <summary>
    /// Y restraints combine every purlin station with both column-head stations. Example: reduced
    /// length 10, shifts 1 and 2, 3 purlins → 0, 0.1, 0.5, 0.8, 1.
    /// </summary>
    public override double[] GetFixedPointsY(Building1GantryInput input, double angleRad, RoofingInput roofing)
    {
        var density = roofing.Plates[0];
        double slope = density.Slope - density.CantileverIntegrationSystemLeft - density.CantileverIntegrationSystemRight;
        double stationLeft  = input.ColumnHeadShiftLeft / slope;
        double stationRight = 1.0 - input.ColumnHeadShiftRight / slope;
        double stepPurlin = 1.0 / (roofing.Plates[0].NumberPurlin - 1.0);

        var yStations = Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
            .Select(i => i * stepPurlin)
            .Append(stationLeft)
            .Append(stationRight);

        return yStations.Distinct().OrderBy(s => s).ToArray();
    }

    /// <summary>
    /// Z restraints are only the column-head stations, so the purlins do not restrain this
    /// direction.
    /// </summary>
    public override double[] GetFixedPointsZ(Building1GantryInput input, double angleRad, RoofingInput roofing)
    {
        var stations = BuildPurlinAndPlankStations(input, angleRad, roofing);
        return stations.Distinct().OrderBy(x => x).ToArray();
    }

    // ── Couche ULS ────────────────────────────────────────────────────────────
    public override SteelVerificationMemberContext GetULSContext(
        Building1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        var density = roofing.Plates[0];
        double slope = density.Slope - density.CantileverIntegrationSystemLeft - density.CantileverIntegrationSystemRight;
        var fixedZ = GetFixedPointsZ(input, angleRad, roofing);
        var fixedY = GetFixedPointsY(input, angleRad, roofing);

        // BucklingY, BucklingTorsion and LateralBucklingDown use only the column-head stations.
        // BucklingZ and LateralBucklingUp also include the purlin stations. All intervals are
        // scaled by the reduced length.
        return new SteelVerificationMemberContext
        {
            BucklingY                   = BuildBucklingIntervals(fixedZ, slope),
            BucklingZ                   = BuildBucklingIntervals(fixedY, slope),
            BucklingTorsion             = BuildBucklingIntervals(fixedZ, slope),
            LateralBucklingUp           = BuildLateralBucklingIntervals(fixedY, slope),
            LateralBucklingDown         = BuildLateralBucklingIntervals(fixedZ, slope),
            IsStabilisingForce          = StabilisingForceType.Stabilising,
            LateralBucklingType         = LateralBucklingType.CorrectedLateralBuckling,
            interactionInstabilityType  = InteractionInstabilitiesType.AnnexA
        };
    }

    // ── Couche SLS ────────────────────────────────────────────────────────────
    public override SlsMemberContext GetSLSContext(
        Building1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
        => BuildBeamSlsContext(
            GetFixedPointsY(input, angleRad, roofing),
            GetFixedPointsZ(input, angleRad, roofing),
            roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft - roofing.Plates[0].CantileverIntegrationSystemRight
            );

    /// <summary>Expose les points d'assemblage des pannes.</summary>
    public List<Point> GetPurlinAssemblyPoints(Building1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        // Interpolation runs from pts[0] (raised end) to pts[1], so purlin 0 lands at the raised
        // end and the last purlin at the Y=0 end.
        var pts = GetPoints(input, xPos, angleRad, roofing);
        double step = 1.0 / (roofing.Plates[0].NumberPurlin - 1.0);

        return Enumerable.Range(0, roofing.Plates[0].NumberPurlin)
            .Select(i => pts[0].Interpolate(pts[1], i * step))
            .ToList();
    }

    /// <summary>
    /// Returns left/slope and 1 − right/slope, deduplicated and sorted. Equal values collapse to
    /// one station. Example: reduced length 10, left 1, right 2 → [0.1, 0.8].
    /// </summary>
    internal static List<double> BuildPurlinAndPlankStations(
        Building1GantryInput input, double angleRad, RoofingInput roofing)
    {
        var density  = roofing.Plates[0];
        double slope = density.Slope - density.CantileverIntegrationSystemLeft - density.CantileverIntegrationSystemRight;
        List<double> stations = [input.ColumnHeadShiftLeft /slope,1 - input.ColumnHeadShiftRight /slope];
        return stations.Distinct().OrderBy(s => s).ToList();
    }
}
