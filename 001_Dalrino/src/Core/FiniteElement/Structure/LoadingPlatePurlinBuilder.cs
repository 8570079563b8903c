/*
 * Builds one purlin across a loading plate and can also produce assembly lists for purlins and
 * liernes. The purlin runs between two opposite plate edges at a chosen fraction and is lifted by
 * a cleat gap. It carries assemblies at the gantry positions, one bracing station, optional lierne
 * stations, the given forces and a roll taken from the plate angle. Where overlaps are given, a ×2
 * multiplier is added around the matching gantries.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Core.Load;

namespace Dalrino.Core.FiniteElement.Structure;

public class LoadingPlatePurlinBuilder
{
    public Member Create(LoadingPlate plate, double position, List<Force> forces, SteelSection section, SteelMaterial material, double[] epsilonLierne = null,
        double epsilonBracing = 0, double rollMultiplier = -1, double gapCleat = 0.1, List<Overlap>? overlaps = null)
    {
        // A null lierne array is treated as empty, so the loop below is skipped.
        epsilonLierne ??= [];

        var memberPurlin = new Member();
        MemberDirector membersFactory = new MemberDirector();
        // Start and end use the same fraction on edges 0→3 and 1→2, so the purlin stays parallel
        // to the plate's other edge pair.
        Point start = plate.Corners[0].Interpolate(plate.Corners[3], position);
        Point end = plate.Corners[1].Interpolate(plate.Corners[2], position);
        end = new Point(end.X, end.Y, end.Z + gapCleat);
        start = new Point(start.X, start.Y, start.Z+gapCleat);
        membersFactory.SetName(memberPurlin, "Pannes");
        membersFactory.SetPointsDataLinear(memberPurlin, start, end, section, material, false, false);
        membersFactory.SetCharacteristics(memberPurlin, AllAssemblyPurlin(plate.GantriesPositions));
        membersFactory.SetForces(memberPurlin, forces);
        // With the default rollMultiplier of -1, the roll is the negative of the plate's Theta.
        membersFactory.SetRoll(memberPurlin, rollMultiplier * plate.RotationAngles.Theta);
        // Fixed points are set at the gantry positions once with each flag value, restraining both
        // directions at the same stations.
        membersFactory.SetFixedPoint(memberPurlin, plate.GantriesPositions, true);
        membersFactory.SetFixedPoint(memberPurlin, plate.GantriesPositions, false);

        // This bracing assembly is always added; with the default epsilonBracing it sits at
        // station 0.
        membersFactory.AddCharacteristic(memberPurlin, new AssemblyChar(epsilonBracing));
        foreach (var kl in epsilonLierne)
        {
            membersFactory.AddCharacteristic(memberPurlin, new AssemblyChar(kl));
        }

        // Overlaps pair with gantries by index, up to the shorter list. Example: L=6, gantry 0.5,
        // Before 0.6, After 0.3 → interval 0.4 to 0.55. Both ends are clamped to [0, 1].
        if (overlaps != null)
        {
            double L = memberPurlin.GetMemberLength();
            double[] gantryPositions = plate.GantriesPositions;
            for (int i = 0; i < gantryPositions.Length && i < overlaps.Count; i++)
            {
                var overlap = overlaps[i];
                if (overlap.Before <= 0 && overlap.After <= 0) continue;

                double p = gantryPositions[i];
                double relBefore = overlap.Before / L;
                double relAfter  = overlap.After  / L;
                double intervalStart = Math.Max(0, p - relBefore);
                double intervalEnd   = Math.Min(1, p + relAfter);

                membersFactory.AddCharacteristic(memberPurlin, new MultiplierChar(2.0, intervalStart, intervalEnd));
            }
        }
        

        return memberPurlin;
    }

    /// <summary>
    /// Each integer is added unchanged as an AssemblyChar station, in list order.
    /// </summary>
    public IEnumerable<Characteristic> AllAssemblyLierne(List<int> NumberLiernes)
    {
        List<Characteristic> to = [];
        for (int i = 0; i < NumberLiernes.Count; i++)
        {
            to.Add(new AssemblyChar(NumberLiernes[i]));
        }

        return to;
    }

    /// <summary>
    /// Both branches yield one AssemblyChar per position, in the original order.
    /// </summary>
    public IEnumerable<Characteristic> AllAssemblyPurlin(double[] positions)
    {
        if (positions.Length > 2)
        {
            List<Characteristic> to = [];
            to.Add(new AssemblyChar(positions.First()));
            for (int i = 1; i < positions.Length-1; i++)
            {
                to.Add(new AssemblyChar(positions[i]));
            }
            to.Add(new AssemblyChar(positions.Last()));
            return to;
        }
        else
            return positions.Select(a => (Characteristic)new AssemblyChar(a)).ToList();

    }
}
