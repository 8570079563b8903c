namespace Dalrino.Core;

/// <summary>Piecewise linear line load in the member's local axes (x along the member).</summary>
public class LocalLinearForce(ForceKind kind, int id, IEnumerable<(double, ForceValue)> values) : LinearForce(kind, id, values)
{
    public override bool IsLocal => true;
}
