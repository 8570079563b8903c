namespace Dalrino.Core;

/// <summary>Releases the flagged end actions of this member only, on the element on the
/// <see cref="Direction"/> side of the position.</summary>
public class HingeChar(IsHinged isHinged, double position, Direction direction) : Characteristic(position)
{
    public IsHinged IsHinged { get; } = isHinged;
    public Direction Direction { get; } = direction;
}
