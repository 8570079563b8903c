using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Core.Evaluation;

/// <summary>
/// The gantry of every gantry line, by line index (spans + 1 entries).
/// </summary>
public sealed class GantryRegistry
{
    public List<IGantryInput> AllGantries { get; set; } = [];
}
