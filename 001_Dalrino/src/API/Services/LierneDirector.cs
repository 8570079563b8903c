/*
 * Generates the lierne members of a roof plate. Between each pair of adjacent purlins it places
 * straight ties at evenly spaced stations along every span. It adds diagonals in the first and
 * last purlin bands, and ties at both plate ends and over any cantilever. Positions are handled as
 * fractions of the full length (left cantilever, all spans, right cantilever) through
 * GetGlobalEpsilon. The instance BuildLierne turns a (fraction, purlin index) pair into a 3D
 * point, and the static overload creates the member. Build runs BuildCantilever once, then
 * BuildSpan for each NumberLierne entry, whose i-th value is the lierne count of span i.
 */
using Dalrino.Contracts.UI;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Core;
using Dalrino.Core.Load;

namespace Dalrino.API.Services;

public class LierneDirector
{
    public List<Member> Build(LoadingPlate plate, RoofingInput roofing,PurlinInput purlinInput,List<int> NumberLierne, double gapCleat = 0.0)
    {
        var list = new List<Member>();
        // End and cantilever members come first in the returned list, followed by span members in
        // span order.
        list.AddRange(BuildCantilever(plate, roofing, purlinInput, NumberLierne, gapCleat  ));
        for (int i = 0; i < NumberLierne.Count; i++)
        {
            list.AddRange(BuildSpan(plate, roofing, i, purlinInput, NumberLierne, gapCleat));
        }
        return list;
    }
    public List<Member> BuildSpan(LoadingPlate plate, RoofingInput roofing, int spanIndex,PurlinInput purlinInput,List<int> NumberLierne,double gapCleat = 0.0)
    {
        SteelSection? steelSection = SteelSection.GetByTypeAndName(purlinInput.LierneSection.Section.ProfileType, purlinInput.LierneSection.Section.Name);
        SteelMaterial? steelMaterial = SteelMaterial.GetByNameAndStandard(purlinInput.LierneSection.Material.Name, purlinInput.LierneSection.Material.Standard);

        List<Member> list = new List<Member>();
        // An index past NumberLierne yields no members, though the section and material lookups
        // above still run.
        if (spanIndex >= NumberLierne.Count)
            return list;
        int lierneCount = NumberLierne[spanIndex];

        List<double> epsilons = new List<double>();
        epsilons.AddRange(GetEpsilonForLiernes(lierneCount));

        var localEpsilonsWithStartAndEnd = new List<double> { 0 };
        localEpsilonsWithStartAndEnd.AddRange(epsilons);
        localEpsilonsWithStartAndEnd.Add(1);
        // Stations 0 and 1 bound the span, so consecutive pairs give its n+1 segments; e.g. 2
        // liernes give local stations 0, 1/3, 2/3, 1 and three segments. globalEpsilonLiernes
        // keeps only the interior stations.
        var globalEpsilonEntre = localEpsilonsWithStartAndEnd.Select(e => GetGlobalEpsilon(roofing.CantileverRight, roofing.CantileverLeft, e, roofing.Spans, spanIndex)).ToList();
        var globalEpsilonLiernes = epsilons.Select(e => GetGlobalEpsilon(roofing.CantileverRight, roofing.CantileverLeft, e, roofing.Spans, spanIndex)).ToList();

        // With an even count the middle segment has index n/2 and gets no diagonal, e.g. n = 2
        // skips segment 1; an odd count uses -1, which no segment matches.
        int centerLierneIndex = lierneCount % 2 == 0 ? lierneCount / 2 : -1; // Index central si nombre pair

        // les liernes sur elle meme
        for (int plateIndex = 0; plateIndex < plate.PurlinsPositions.Length - 1; plateIndex++)
        {
            int plateIndex0 = plateIndex;
            int plateIndex1 = plateIndex + 1;

            for (int spanEpsilonIndex = 0; spanEpsilonIndex < globalEpsilonEntre.Count - 1; spanEpsilonIndex++)
            {
                // Diagonals go only in the first and last purlin bands; with just two purlin
                // positions both tests select band 0, which is handled once.
                if (plateIndex == 0 || plateIndex == plate.PurlinsPositions.Length - 2)
                {
                    if (spanEpsilonIndex == centerLierneIndex)
                        continue;
                    bool isLeftSide = spanEpsilonIndex > lierneCount / 2;
                    bool isPlateBottom = plateIndex != 0;
                    // from always lies on the lower purlin index; the XOR picks which segment end
                    // it takes, so segments past the middle mirror those before it and the last
                    // band mirrors the first. E.g. band 0 with n = 2: segment 0 runs from local 0
                    // to local 1/3 on the next purlin, segment 2 from local 1 to local 2/3.
                    var gEps0 = (isLeftSide ^ isPlateBottom) ? globalEpsilonEntre[spanEpsilonIndex + 1] : globalEpsilonEntre[spanEpsilonIndex];
                    var gEps1 = (isLeftSide ^ isPlateBottom) ? globalEpsilonEntre[spanEpsilonIndex] : globalEpsilonEntre[spanEpsilonIndex + 1];

                    (double gEps, int plateIndex) from = (gEps0, plateIndex0);
                    (double gEps, int plateIndex) to = (gEps1, plateIndex1);

                    list.Add(BuildLierne(plate, roofing, from, to, steelSection, steelMaterial, gapCleat));
                }
            }
            // Every band, inner ones included, gets a tie at each lierne station, joining both
            // purlins at the same fraction.
            for (int i = 0; i < globalEpsilonLiernes.Count; i++)
            {
                (double gEps, int plateIndex) from = (globalEpsilonLiernes[i], plateIndex1);
                (double gEps, int plateIndex) to = (globalEpsilonLiernes[i], plateIndex0);
                list.Add(BuildLierne(plate, roofing, from, to, steelSection, steelMaterial, gapCleat));
            }
        }
        return list;
    }
    public List<Member> BuildCantilever(LoadingPlate plate, RoofingInput roofing,PurlinInput purlinInput,List<int> NumberLierne,double gapCleat = 0.0)
    {
        SteelSection? steelSection = SteelSection.GetByTypeAndName(purlinInput.LierneSection.Section.ProfileType, purlinInput.LierneSection.Section.Name);
        SteelMaterial? steelMaterial = SteelMaterial.GetByNameAndStandard(purlinInput.LierneSection.Material.Name,purlinInput.LierneSection.Material.Standard);

        var list = new List<Member>();

        var localEpsilonsWithStartAndEnd = new List<double> { 0, 1 };
        var globalEpsilons = new List<double>();
        // Collects each span's global start and end, so First is where span 0 begins and Last is
        // where the last span counted by NumberLierne ends. NumberLierne must be non-empty for
        // First and Last, and spans needs at least as many entries.
        for (int LierneIndex = 0; LierneIndex < NumberLierne.Count; LierneIndex++)
        {
            var tempList = localEpsilonsWithStartAndEnd.Select(e => GetGlobalEpsilon(roofing.CantileverRight, roofing.CantileverLeft, e, roofing.Spans, LierneIndex)).ToList();
            globalEpsilons.AddRange(tempList);
        }

        // les liernes sur elle meme
        for (int plateIndex = 0; plateIndex < plate.PurlinsPositions.Length - 1; plateIndex++)
        {
            int plateIndex0 = plateIndex;
            int plateIndex1 = plateIndex + 1;

            double cantileverRight0 = 0.0;
            double cantileverLeft0 = 0.0;
            double cantileverRight1 = 0.0;
            double cantileverLeft1 = 0.0;

            // In band 0 the cantilever diagonals start at the span end on the lower purlin and
            // reach the plate edge (0 or 1) on the next one; other bands run from the edge to the
            // span end.
            if (plateIndex == 0)
            {
                cantileverRight0 = globalEpsilons.Last();
                cantileverRight1 = 1;
            }
            else
            {
                cantileverRight0 = 1;
                cantileverRight1 = globalEpsilons.Last();
            }
            if (plateIndex == 0)
            {
                cantileverLeft0 = globalEpsilons.First();
                cantileverLeft1 = 0.0;
            }
            else
            {
                cantileverLeft0 = 0.0;
                cantileverLeft1 = globalEpsilons.First();
            }

            (double gEps, int plateIndex) p0s = (1, plateIndex);
            (double gEps, int plateIndex) p0e = (1, plateIndex + 1);

            (double gEps, int plateIndex) p1s = (0, plateIndex);
            (double gEps, int plateIndex) p1e = (0, plateIndex + 1);

            (double gEps, int plateIndex) from0 = (cantileverLeft0, plateIndex0);
            (double gEps, int plateIndex) to0 = (cantileverLeft1, plateIndex1);

            (double gEps, int plateIndex) from1 = (cantileverRight0, plateIndex0);
            (double gEps, int plateIndex) to1 = (cantileverRight1, plateIndex1);

            // Cantilever diagonals go only in the first and last bands, and only on a side whose
            // cantilever length is non-zero.
            if (plateIndex == 0 || plateIndex == plate.PurlinsPositions.Length - 2)
            {
                if (roofing.CantileverLeft != 0.0)
                    list.Add(BuildLierne(plate, roofing, from0, to0, steelSection, steelMaterial, gapCleat));
                if (roofing.CantileverRight != 0.0)
                    list.Add(BuildLierne(plate, roofing, from1, to1, steelSection, steelMaterial, gapCleat));
            }

            // Every band gets ties at both plate ends, fractions 0 and 1.
            list.Add(BuildLierne(plate, roofing, p1s, p1e, steelSection, steelMaterial, gapCleat));
            list.Add(BuildLierne(plate, roofing, p0s, p0e, steelSection, steelMaterial, gapCleat));
        }

        return list;
    }



    static List<double> GetEpsilonForLiernes(int lierneCount)
    {
        // Splits a span into n+1 equal parts, e.g. 3 gives 0.25, 0.5, 0.75; 0 gives an empty list.
        return Enumerable.Range(1, lierneCount).Select(i => (double)i / (lierneCount + 1)).ToList();
    }

    public static double[] GetAllEpsilonLierneOnPurlin(double eps1, double eps2, List<int> numberLiernes,  List<double> spans)
    {
        var globalEpsilons = new List<double>();

        var LongueurGlobale = Enumerable.Sum(spans);

        // eps1 and eps2 are taken as the fractions where the spans start and end, so the full
        // length is the span total divided by their difference. E.g. spans 6 and 6 with eps1 0.1
        // and eps2 0.9 give 15 and cantilevers of 1.5; eps2 must exceed eps1.
        var longueurLocale = LongueurGlobale / (eps2 - eps1);
        var cantileverLeft = eps1 * longueurLocale;
        var cantileverRight = (1 - eps2) * longueurLocale;

        for (int LierneIndex = 0; LierneIndex < numberLiernes.Count; LierneIndex++)
        {
            var tempList2 = GetEpsilonForLiernes(numberLiernes[LierneIndex]);

            foreach (var eps in tempList2)
                globalEpsilons.Add(GetGlobalEpsilon(cantileverRight,cantileverLeft,eps, spans, LierneIndex));
        }

        // Adding 0 and 1, then Distinct and sorting, gives ascending fractions including both
        // ends; the example above with one lierne per span yields 0, 0.3, 0.7, 1.
        return globalEpsilons.Append(0).Append(1).Distinct().OrderBy(e => e).ToArray();
    }
    public static double[] GetLierneGlobalEpsilons(double CantileverRight, double CantileverLeft, List<int> numberLiernes,List<double> spans)
    {
        var globalEpsilons = new List<double>();

        // Stops at the shorter of numberLiernes and spans, and adds no 0 or 1 ends.
        for (int LierneIndex = 0; LierneIndex < numberLiernes.Count && LierneIndex < spans.Count; LierneIndex++)
        {
           var tempList2 = GetEpsilonForLiernes(numberLiernes[LierneIndex]);
            foreach (var eps in tempList2)
                globalEpsilons.Add(GetGlobalEpsilon(CantileverRight,CantileverLeft,eps, spans, LierneIndex));

        }

        return globalEpsilons.Distinct().OrderBy(e => e).ToArray();
    }


    static double GetGlobalEpsilon(double CantileverRight, double CantileverLeft, double localEpsilon, List<double> spans, int spanIndex)
    {
        var totalLength = spans.Sum() + CantileverRight + CantileverLeft;

        // Distance from the left end is the left cantilever, every earlier span, then the local
        // share of this span. E.g. spans 5 and 5, cantilevers 1 and 1, span 1, local 0.5 give 8.5
        // / 12 ≈ 0.708.
        var length = spans.Take(spanIndex).Sum() + CantileverLeft + localEpsilon * spans[spanIndex];

        return length / totalLength;
    }

    Member BuildLierne(LoadingPlate plate, RoofingInput roofing, (double gEps, int plateIndex) from, (double gEps, int plateIndex) to, SteelSection? steelSection, SteelMaterial? steelMaterial, double gap = 0.0)
    {
        var longeur = roofing.Spans.Sum() + roofing.CantileverLeft + roofing.CantileverRight;
        // X comes only from the fraction of the full length, while Y and Z come from interpolating
        // corners 0 and 3 at the purlin's position; gap lifts both ends in Z.
        var xFrom = from.gEps * longeur;
        var xTo = to.gEps * longeur;
        Point f0 = plate.Corners[0].Interpolate(plate.Corners[3], plate.PurlinsPositions[from.plateIndex]);
        Point f1 = plate.Corners[0].Interpolate(plate.Corners[3], plate.PurlinsPositions[to.plateIndex]);
        Point p0 = new Point(xFrom, f0.Y, f0.Z+gap);
        Point p1 = new Point(xTo, f1.Y, f1.Z + gap);

        return BuildLierne(p0, p1, steelSection, steelMaterial);
    }
    /// <summary>
    /// Builds a single lierne (bracing) member between two points.
    /// </summary>
    static Member BuildLierne(
        Point p0,
        Point p1,
        SteelSection? steelSection,
        SteelMaterial? steelMaterial)
    {
        var director = new MemberDirector();
        var member = new Member();
        director.SetName(member, MemberNames.Default.Lierne());
        director.SetPointsDataLinear(member, p0, p1, steelSection, steelMaterial, false, false);
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, true, false), 0.0, Direction.Positive));
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, true, false), 1.0, Direction.Negative));
        director.AddCharacteristic(member, new AssemblyChar(0.0));
        director.AddCharacteristic(member, new AssemblyChar(1.0));
        director.SetFixedPoint(member, new double[] { 0, 1 }, true);
        director.SetFixedPoint(member, new double[] { 0, 1 }, false);
        return member;
    }
}
