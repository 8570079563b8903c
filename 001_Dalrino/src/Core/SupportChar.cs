namespace Dalrino.Core;

/// <summary>Support at a position; the held degrees of freedom are in the global axes.</summary>
public class SupportChar(double position, DegreesOfFreedom degreesOfFreedom) : Characteristic(position)
{
    public DegreesOfFreedom DegreesOfFreedom { get; } = degreesOfFreedom;
}
