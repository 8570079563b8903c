using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI;

/// <summary>
/// Purlins and liernes of one roof plate.
/// </summary>
public sealed class PurlinInput
{
    public MemberSectionInput PurlinSection { get; set; } = new(
        new MaterialItem { Name = "S235", Standard = "EN 1993-1-1" },
        new SectionItem { Name = "IPE140", ProfileType = "I,H" });

    public MemberSectionInput LierneSection { get; set; } = new(
        new MaterialItem { Name = "S235", Standard = "EN 1993-1-1" },
        new SectionItem { Name = "L 60×60×6", ProfileType = "Angle" });

    /// <summary>
    /// Liernes in each span, by span index.
    /// </summary>
    public List<int> NumberLiernes { get; set; } = [];

    /// <summary>
    /// Lapped zones, by gantry line index.
    /// </summary>
    public List<Overlap> Overlaps { get; set; } = [];

    public uint ColorRgb { get; set; } = 0xFFA726u;
}
