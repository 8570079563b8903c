namespace Dalrino.Contracts.UI.Contreventement;

public sealed class GeometryInput : IGeometryInput
{
    /// <summary>
    /// A bracing with no geometry of its own: it fills the bay between two gantry lines.
    /// </summary>
    public static GeometryInput None { get; } = new();
}
