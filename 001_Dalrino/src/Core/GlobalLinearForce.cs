namespace Dalrino.Core;

/// <summary>Piecewise linear line load in the global axes, per metre of member length.</summary>
public class GlobalLinearForce(ForceKind kind, int id, IEnumerable<(double, ForceValue)> values) : LinearForce(kind, id, values)
{
    public override bool IsLocal => false;
}
