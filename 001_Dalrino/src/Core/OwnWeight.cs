namespace Dalrino.Core;

/// <summary>Own weight ρ·A·g (g = 9.81 m/s²) along −Z, in the permanent load case (Permanent, 0).</summary>
public class OwnWeight() : Force(ForceKind.Permanent, 0)
{
    internal const double G = 9.81;
}
