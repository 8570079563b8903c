namespace Dalrino.Core;

/// <summary>
/// Piecewise linear line load over the member: between two consecutive (position, value) pairs the
/// value varies linearly; outside the first..last positions it is zero. Two pairs at the same
/// position make a step.
/// </summary>
public abstract class LinearForce : Force
{
    protected LinearForce(ForceKind kind, int id, IEnumerable<(double, ForceValue)> values) : base(kind, id)
        => Values = values.Select(v => (v.Item1, v.Item2)).OrderBy(v => v.Item1).ToList();

    public List<(double Position, ForceValue Value)> Values { get; }

    /// <summary>True when the values are in the member's local axes, false for the global axes.</summary>
    public abstract bool IsLocal { get; }
}
