/*
 * Turns held-point ratios along a member into the intervals used for steel checks: flexural
 * buckling, lateral buckling and deflection intervals, plus fixed SLS contexts for columns, braces
 * and beams. The three interval builders share one rule. The given ratios are merged with 0 and 1,
 * deduplicated and sorted. Each adjacent pair becomes an interval whose length is its ratio span
 * times the member length, and a bound counts as held only if it appears in the caller's ratios.
 * Equality is exact on doubles, so 0.3 and 0.30000000000000004 are two distinct points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;


internal static class GantryBuckling
{
    /// <summary>
    /// K = 1 between two held points and 2 when either bound is free. For example, ratios [0.3,
    /// 0.7] on length 10 give 0–0.3 (length 3, K 2), 0.3–0.7 (length 4, K 1) and 0.7–1 (length 3, K
    /// 2). An empty array gives one 0–1 interval with K 2.
    /// </summary>
    internal static List<IntervalBuckling> BuildIntervals(double[] fixedPointsRatio, double memberLength)
    {
        var fixedPoints = fixedPointsRatio
            .Append(0.0).Append(1.0)
            .Distinct()
            .OrderBy(x => x)
            .ToArray();

        var intervals = new List<IntervalBuckling>();
        for (int i = 0; i < fixedPoints.Length - 1; i++)
        {
            double start = fixedPoints[i];
            double end = fixedPoints[i + 1];
            intervals.Add(new IntervalBuckling
            {
                Start = start,
                End = end,
                Length = (end - start) * memberLength,
                K = fixedPointsRatio.Contains(start) && fixedPointsRatio.Contains(end) ? 1 : 2
            });
        }

        return intervals;
    }

    /// <summary>
    /// Splits the member the same way as BuildIntervals, with cm1 and cm2 set to 1 and the same K
    /// rule. For example, [0.0] on length 6 gives one interval of length 6 with K 2.
    /// </summary>
    internal static List<IntervalLateralBuckling> BuildLateralIntervals(double[] fixedPointsRatio, double memberLength)
    {
        var fixedPoints = fixedPointsRatio
            .Append(0.0).Append(1.0)
            .Distinct()
            .OrderBy(x => x)
            .ToArray();

        var intervals = new List<IntervalLateralBuckling>();
        for (int i = 0; i < fixedPoints.Length - 1; i++)
        {
            double start = fixedPoints[i];
            double end = fixedPoints[i + 1];
            var k = fixedPointsRatio.Contains(start) && fixedPointsRatio.Contains(end) ? 1 : 2;
            intervals.Add(new IntervalLateralBuckling(
                (end - start) * memberLength,
                cm1: 1, cm2: 1,
                K: k,end, start));
        }

        return intervals;
    }
    /// <summary>
    /// Marks each bound as held when it is in the given ratios. An interval is flagged as
    /// cantilever when either bound is not held. With keepCantilever false those intervals are
    /// dropped, so [0.0] yields an empty list.
    /// </summary>
    internal static List<IntervalDisplacements> BuildIntervalsSLS(double[] fixedPointsRatio, double memberLength, bool keepCantilever = true)
    {
        var fixedPoints = fixedPointsRatio
            .Append(0.0).Append(1.0)
            .Distinct()
            .OrderBy(x => x)
            .ToArray();
        var intervalsSls = new List<IntervalDisplacements>();
        for (var i = 0; i < fixedPoints.Length - 1; i++)
        {
            var start = fixedPoints[i];
            var end = fixedPoints[i + 1];
            var intervalSls = new IntervalDisplacements
            {
                Start = start,
                End = end,
                Length = (end - start) * memberLength,
                IsStartFixed = fixedPointsRatio.Contains(start),
                IsEndFixed = fixedPointsRatio.Contains(end),
                IsCantileverBehaviour = !fixedPointsRatio.Contains(start) || !fixedPointsRatio.Contains(end)
            };
            intervalsSls.Add(intervalSls);
        }

        // On supprime les intervalles en console libre
        if (keepCantilever == false)
        {
            intervalsSls.RemoveAll(intervalSls => !intervalSls.IsStartFixed || !intervalSls.IsEndFixed);
        }

        return intervalsSls;
    }

    // Brace / Column: no L/200 on Z — vertical members have no self-weight sag, load is mainly axial
    internal static SlsMemberContext BuildColumnBraceSlsContext(double memberLength)
    {
        // A single full-length interval held at both ends. The dividers are 100 for Y and Z and
        // 125 for Y3 and Z3, all without self-weight.
        var interval = new IntervalDisplacements
        {
            Start = 0, End = 1, Length = memberLength,
            IsStartFixed = true, IsEndFixed = true
        };
        return new SlsMemberContext
        {
            Y = new SlsAxisContext([interval], Divider: 100, HasWeight: false),
            Z = new SlsAxisContext([interval], Divider: 100, HasWeight: false),
            Y3 = new SlsAxisContext([interval], Divider: 125, HasWeight: false),
            Z3 = new SlsAxisContext([interval], Divider: 125, HasWeight: false)
        };
    }

    /// <summary>
    /// The same single held interval as above, but with dividers 200 and 250 and self-weight
    /// included.
    /// </summary>
    internal static SlsMemberContext BuildColumnSlsContext(double memberLength)
    {
        var interval = new IntervalDisplacements
        {
            Start = 0, End = 1, Length = memberLength,
            IsStartFixed = true, IsEndFixed = true
        };
        return new SlsMemberContext
        {
            Y = new SlsAxisContext([interval], Divider: 200, HasWeight: true),
            Z = new SlsAxisContext([interval], Divider: 200, HasWeight: true),
            Y3 = new SlsAxisContext([interval], Divider: 250, HasWeight: true),
            Z3 = new SlsAxisContext([interval], Divider: 250, HasWeight: true)
        };
    }

    /// <summary>
    /// The Y and Z intervals come from their own ratio arrays. Y3 and Z3 rebuild their lists rather
    /// than reuse intervalsY and intervalsZ, so each axis context holds its own list. The dividers
    /// are 200 and 250, with self-weight included.
    /// </summary>
    internal static SlsMemberContext BuildBeamSlsContext(double[] fixedPointsRatioY, double[] fixedPointsRatioZ,
       double memberLength, bool keepCantilever = true)
    {
        var intervalsY = BuildIntervalsSLS(fixedPointsRatioY, memberLength, keepCantilever); // forme inversée
        var intervalsZ = BuildIntervalsSLS(fixedPointsRatioZ, memberLength, keepCantilever); // mi-porté
        return new SlsMemberContext
        {
            Y = new SlsAxisContext(intervalsY, Divider: 200, HasWeight: true),
            Z = new SlsAxisContext(intervalsZ, Divider: 200, HasWeight: true),
            Y3 = new SlsAxisContext(BuildIntervalsSLS(fixedPointsRatioY, memberLength, keepCantilever), Divider: 250, HasWeight: true),
            Z3 = new SlsAxisContext(BuildIntervalsSLS(fixedPointsRatioZ, memberLength, keepCantilever), Divider: 250, HasWeight: true)
        };
    }

}
