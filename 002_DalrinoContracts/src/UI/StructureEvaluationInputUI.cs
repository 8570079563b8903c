/*
 * Holds one computation case's inputs; each part starts as a new default object.
 */
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI;

/// <summary>
/// Everything the user enters for one computation case.
/// </summary>
public sealed class StructureEvaluationInputUI
{
    /// <summary>
    /// Declared as the interface but defaults to RoofingInput, which Building1 gantry validation
    /// requires; other roofing types pass unchecked.
    /// </summary>
    public IRoofingInput Roofing { get; set; } = new RoofingInput();
    public WindInputProjectUI WindInput { get; set; } = new();
    public WindInputQuartersUI WindInputQuarters { get; set; } = new();
    public SnowInputUI SnowInput { get; set; } = new();
    public PermanentLoadUI PermanentLoad { get; set; } = new();
    public GantryCollectionUI GantryCollection { get; set; } = new();
    public ProjectSettingsUI ProjectSettings { get; set; } = new();
}
