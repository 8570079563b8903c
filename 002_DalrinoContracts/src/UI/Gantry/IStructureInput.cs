namespace Dalrino.Contracts.UI.Gantry;

public interface IStructureInput
{
    GantryType GantryKind { get; }

    /// <summary>
    /// Colour (0xRRGGBB) the structure is drawn with.
    /// </summary>
    uint ColorRgb { get; set; }
}
