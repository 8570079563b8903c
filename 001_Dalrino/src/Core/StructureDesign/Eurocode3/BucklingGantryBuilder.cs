/*
 * Collects the inputs for one buckling frame joint check: the studied member, plus up to three
 * members framing into each of its ends. Each member is a tuple of geometry, material, length, end
 * condition and axis. Create keeps only the optional arguments that are not null, in argument
 * order, and returns the filled builder.
 */
using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Gathers the members of a frame joint set for <see cref="BucklingGantry"/>: slot 1 the studied
/// member, slots 2..4 the members framing into its start, slots 5..7 those framing into its end.
/// </summary>
public sealed class BucklingGantryBuilder
{
    internal (IGeometry Geometry, IMaterial Material, double Length, BucklingMemberConfig Config, Axis Axis) Member { get; private init; }
    internal List<(IGeometry Geometry, IMaterial Material, double Length, BucklingMemberConfig Config, Axis Axis)> Start { get; } = [];
    internal List<(IGeometry Geometry, IMaterial Material, double Length, BucklingMemberConfig Config, Axis Axis)> End { get; } = [];

    public static BucklingGantryBuilder Create(
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis) member,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? start1 = null,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? start2 = null,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? start3 = null,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? end1 = null,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? end2 = null,
        (IGeometry, IMaterial, double, BucklingMemberConfig, Axis)? end3 = null)
    {
        var builder = new BucklingGantryBuilder { Member = member };
        // Null slots are skipped rather than stored. With start2 null and start3 given, start3
        // becomes Start[1], so list indices do not match argument slot numbers.
        foreach (var m in new[] { start1, start2, start3 }) if (m.HasValue) builder.Start.Add(m.Value);
        foreach (var m in new[] { end1, end2, end3 }) if (m.HasValue) builder.End.Add(m.Value);
        return builder;
    }
}
