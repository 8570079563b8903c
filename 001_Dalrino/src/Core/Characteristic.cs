namespace Dalrino.Core;

/// <summary>Something placed on a member at a position (fraction 0..1 of its length); each one gets a mesh node.</summary>
public abstract class Characteristic
{
    protected Characteristic(double position) => Position = position;

    public double Position { get; }
}
