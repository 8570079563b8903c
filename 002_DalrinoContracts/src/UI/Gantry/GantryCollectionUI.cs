namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Gantries of the project; a gantry with no SpanIds is the default for unclaimed spans.
/// </summary>
public sealed class GantryCollectionUI
{
    public List<IGantryInput> Gantries { get; set; } = [];
}
