namespace Dalrino.Contracts.UI;

/// <summary>
/// Lapped length of a purlin at a gantry line, before and after it, in metres.
/// </summary>
public sealed class Overlap
{
    public double Before { get; set; }
    public double After { get; set; }
}
