namespace Dalrino.Core;

/// <summary>A load of one load case (Kind, Id) on a member.</summary>
public abstract class Force
{
    protected Force(ForceKind kind, int id) { Kind = kind; Id = id; }

    public ForceKind Kind { get; }
    public int Id { get; }
    public (ForceKind Kind, int Id) Key => (Kind, Id);
}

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

/// <summary>Piecewise linear line load in the member's local axes (x along the member).</summary>
public class LocalLinearForce(ForceKind kind, int id, IEnumerable<(double, ForceValue)> values) : LinearForce(kind, id, values)
{
    public override bool IsLocal => true;
}

/// <summary>Piecewise linear line load in the global axes, per metre of member length.</summary>
public class GlobalLinearForce(ForceKind kind, int id, IEnumerable<(double, ForceValue)> values) : LinearForce(kind, id, values)
{
    public override bool IsLocal => false;
}

/// <summary>Own weight ρ·A·g (g = 9.81 m/s²) along −Z, in the permanent load case (Permanent, 0).</summary>
public class OwnWeight() : Force(ForceKind.Permanent, 0)
{
    public const double G = 9.81;
}
