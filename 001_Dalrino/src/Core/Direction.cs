namespace Dalrino.Core;

/// <summary>Side of a position a hinge acts on: Positive = the element that starts there (towards 1),
/// Negative = the element that ends there (towards 0).</summary>
public enum Direction
{
    Positive,
    Negative
}
