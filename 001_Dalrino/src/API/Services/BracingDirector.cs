/*
 * Builds the roof bracing members for each loading plate, inside the bay between two consecutive X
 * positions of the roofing, as MemberParameters. Build hands a single plate to BuildSingle and
 * several to BuildMultiple. Both take the bay index from the first contreventement object, or 0,
 * and call GetBracingMembers, which pairs each plate with the roofing input at the same position.
 * GetBracingMembers cuts the purlin run into segments at the bracing fixed points. For each
 * segment it adds four diagonals meeting at the segment centre, then either a mid strut with two
 * cleats or one cleat at the centre, choosing by the segment's spacing value.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.API.Services;

public class BracingDirector
{
    public List<MemberParameters> Build(
        List<LoadingPlate> plates,
        List<PlateInput> allRoofings,
        RoofingInput main)
    {
        // A count of zero also takes this branch, and indexing plates[0] on an empty list throws
        // ArgumentOutOfRangeException.
        if (plates.Count <= 1)
        {
            // Only the first roofing input is used here, whatever the length of allRoofings.
            return BuildSingle(plates[0], allRoofings[0], main);
        }
        else
        {
            return BuildMultiple(plates, allRoofings, main);
        }
    }

    private List<MemberParameters> BuildSingle(
        LoadingPlate plate,
        PlateInput roofing,
        RoofingInput main)
    {
        // The index selects the bay whose edges are main.GetXPosition(index) and
        // main.GetXPosition(index + 1).
        int index = main.Contreventement.Objects.Count > 0 ? main.Contreventement.Objects[0].IndexCBV : 0;

        return GetBracingMembers(index , plate, roofing, main);
    }

    private List<MemberParameters> BuildMultiple(
        List<LoadingPlate> plates,
        List<PlateInput> allRoofings,
        RoofingInput main)
    {
        int index = main.Contreventement.Objects.Count > 0 ? main.Contreventement.Objects[0].IndexCBV : 0;
        var results = new List<MemberParameters>();
        // allRoofings is indexed with the same i, so it needs at least as many entries as plates.
        for (int i = 0; i < plates.Count; i++)
        {
            results.AddRange(GetBracingMembers(index, plates[i], allRoofings[i], main));
        }

        return results;
    }

    /// <summary>
    /// Hinges are set at position 0 with Direction.Positive and at position 1 with
    /// Direction.Negative, using different release flags. Assembly points go at both ends, plus 0.5
    /// when addNode is true. Both axes get a fixed point at 0.0.
    /// </summary>
    private static Member BuildBracingDiagonal(
    Point start,
    Point end,
    SteelSection section,
    SteelMaterial material,
    bool addNode = false)
    {
        var director = new MemberDirector();
        var member = new Member();

        director.SetName(member, "Bracing");
        // No intermediate nodes are created along the diagonal.
        director.SetPointsDataLinear(member, start, end, section, material, addNodes: false);
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, true, false), 0, Direction.Positive));
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, false, false), 1, Direction.Negative));
        director.AddCharacteristic(member, new AssemblyChar(0));
        if (addNode)
        {
            // Only the mid strut passes true, so its centre gets an assembly point.
            director.AddCharacteristic(member, new AssemblyChar(0.5));
        }
        director.AddCharacteristic(member, new AssemblyChar(1));
        director.SetFixedPoint(member, new[] { 0.0 }, true);
        director.SetFixedPoint(member, new[] { 0.0 }, false);

        return member;
    }

    private static MemberParameters WrapMember(Member member)
    {
        // Every buckling, lateral-buckling and SLS position array is { 0.0, 1.0 }, with lateral
        // buckling and instability interaction marked NotConcerned, and verification is forced to
        // the "Angle" profile.
        var parameters = MemberParameterBuilder.Create(member.GetMemberLength())
            .WithBucklingY(new[] { 0.0, 1.0 })
            .WithBucklingZ(new[] { 0.0, 1.0 })
            .WithLateralBucklingUp(new[] { 0.0, 1.0 }).WithLateralBucklingDown(new[] { 0.0, 1.0 })
            .WithSlsBucklingPositions(new[] { 0.0, 1.0 })
            .WithSlsSupportPositions(new[] { 0.0, 1.0 })
            .WithLateralBucklingType(LateralBucklingType.NotConcerned)
            .WithInteractionInstabilityType(InteractionInstabilitiesType.NotConcerned)
            .WithVerificationProfileOverride("Angle")
            .Build(member, 0);
        // Tags the result so that it can be told apart from the other gantry members.
        parameters.MemberType = GantryMemberType.Bracing;
        return parameters;
    }

    public List<MemberParameters> GetBracingMembers(int index, LoadingPlate plate, PlateInput roofing, RoofingInput main)
    {
        var results = new List<MemberParameters>();

        // spacing is read as spacing[i] for segment i, so it needs at least fixedPoints.Length - 1
        // entries.
        int[] spacing = roofing.GetSpacingPurlinBracing();

        double xFrom = main.GetXPosition(index);
        double xTo = main.GetXPosition(index + 1);
        // For example, xFrom 0 and xTo 6 give xMid 3, the X of every segment centre.
        double xMid = (xFrom + xTo) / 2.0;

        // This is null when there are no contreventement objects, and the section then falls back
        // to roofing.RoofingBracingSection.
        var contreventement = main.Contreventement.Objects.Count > 0 ? main.Contreventement.Objects[0] : null;

        var bracingInput = contreventement?.Toiture.Bracing ?? roofing.RoofingBracingSection;
        var section = SteelSection.GetByTypeAndName(bracingInput.Section.ProfileType, bracingInput.Section.Name);
        var material = SteelMaterial.GetByNameAndStandard(bracingInput.Material.Name, bracingInput.Material.Standard);
        // fixedPoints are used as interpolation fractions between plateStart and plateEnd. With
        // fewer than two entries the loop never runs and an empty list is returned.
        var fixedPoints = roofing.GetEpsilonBracing(spacing);

        // The braced run goes from the first to the last purlin position along
        // Corners[0]→Corners[3]. First() and Last() throw if PurlinsPositions is empty.
        Point plateStart = plate.Corners[0].Interpolate(plate.Corners[3], plate.PurlinsPositions.First());
        Point plateEnd = plate.Corners[0].Interpolate(plate.Corners[3], plate.PurlinsPositions.Last());

        // For example, fixedPoints { 0, 0.5, 1 } give two segments, [0, 0.5] and [0.5, 1].
        for (int i = 0; i < fixedPoints.Length - 1; i++)
        {
            double posFrom = fixedPoints[i];
            double posTo = fixedPoints[i + 1];
            double posMid = (posFrom + posTo) / 2.0;

            Point pGF = plateStart.Interpolate(plateEnd, posFrom);
            Point pGT = plateStart.Interpolate(plateEnd, posTo);
            Point pMid = plateStart.Interpolate(plateEnd, posMid);

            // Y and Z come from the slope line while X is replaced by the bay edges, giving the
            // four segment corners. startMid is the centre at xMid.
            Point startFrom = new Point(xFrom, pGF.Y, pGF.Z);
            Point endFrom = new Point(xTo, pGF.Y, pGF.Z);
            Point startTo = new Point(xFrom, pGT.Y, pGT.Z);
            Point endTo = new Point(xTo, pGT.Y, pGT.Z);
            Point startMid = new Point(xMid, pMid.Y, pMid.Z);

            // The four corner-to-centre diagonals together form an X across the segment.
            results.Add(WrapMember(BuildBracingDiagonal(startFrom, startMid, section, material)));
            results.Add(WrapMember(BuildBracingDiagonal(endFrom, startMid, section, material)));
            results.Add(WrapMember(BuildBracingDiagonal(startTo, startMid, section, material)));
            results.Add(WrapMember(BuildBracingDiagonal(endTo, startMid, section, material)));


            // For example, with pGF.Y = 0 and pGT.Y = 3, the strut runs from Y = 1 to Y = 2 at the
            // bay's mid X.
            if (spacing[i] == 3)
            {
                double fraction1 = 1.0 / 3.0; // 33.3%
                double fraction2 = 2.0 / 3.0; // 66.7%
                Point point1 = pGF.Interpolate(pGT, fraction1);
                Point point2 = pGF.Interpolate(pGT, fraction2);
                point1 = new Point(xMid, point1.Y, point1.Z);
                point2 = new Point(xMid, point2.Y, point2.Z);

                results.Add(WrapMember(BuildBracingDiagonal(point1, point2, section, material, true)));

                // prepare a list with point 1 and point 2
                var cleatPointsMid = new List<Point> { point1, point2 };

                // Cleats are wrapped with only Member set, without the buckling setup that
                // WrapMember applies.
                results.AddRange(CleatDirector.GetCleats(cleatPointsMid, main, true).Select(b => new MemberParameters(Member: b)));
            }
            else
            {
                 // Any spacing value other than 3 gets a single cleat at the segment centre.
                 var cleatPointsBegin = new List<Point> { startMid };
                 results.AddRange(CleatDirector.GetCleats(cleatPointsBegin,main, true).Select(b => new MemberParameters(Member: b)));
            }
        }
        return results;
    }
}
