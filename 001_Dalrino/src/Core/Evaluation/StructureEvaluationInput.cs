using Dalrino.Contracts.UI;
using Dalrino.Core.Load;

namespace Dalrino.Core.Evaluation;

/// <summary>
/// Engine input of one evaluation, mapped from the UI input by InputMapper.
/// </summary>
public sealed class StructureEvaluationInput
{
    public WindInputProject WindInput { get; set; } = new();
    public WindInputQuarters WindInputQuarters { get; set; }
    public SnowInput SnowInput { get; set; } = new();
    public RoofingInput Roofing { get; set; } = new();
    public PermanentLoad PermanentLoad { get; set; } = new(0, 0);
    public GantryRegistry? AllGantries { get; set; }
}
