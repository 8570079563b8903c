using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI;

/// <summary>
/// One roof plate (versant): its pitch, its length along the slope and its purlins.
/// </summary>
public sealed class PlateInput
{
    /// <summary>
    /// Pitch in degrees.
    /// </summary>
    public double Angle { get; set; }

    /// <summary>
    /// Plate length along the slope, in metres.
    /// </summary>
    public double Slope { get; set; }

    /// <summary>
    /// Length along the slope that overhangs the gantry beam at the left / right end, in metres.
    /// </summary>
    public double CantileverIntegrationSystemLeft { get; set; }
    public double CantileverIntegrationSystemRight { get; set; }

    /// <summary>
    /// Purlins on the plate, evenly spaced from the first to the last one.
    /// </summary>
    public int NumberPurlin { get; set; } = 2;

    /// <summary>
    /// Roof bracing section used when no bracing object gives one.
    /// </summary>
    public MemberSectionInput RoofingBracingSection { get; set; } = new(
        new MaterialItem { Name = "S235", Standard = "EN 1993-1-1" },
        new SectionItem { Name = "HSS SQ120x8", ProfileType = "RHS" });

    /// <summary>
    /// Splits the purlin gaps (NumberPurlin - 1) into roof bracing panels of two gaps, the last
    /// one taking three when the count is odd: 4 gaps give [2, 2], 5 give [2, 3], 1 gives [1].
    /// </summary>
    public int[] GetSpacingPurlinBracing()
    {
        int gaps = NumberPurlin - 1;
        if (gaps <= 0) return [];
        if (gaps <= 3) return [gaps];
        var spacing = Enumerable.Repeat(2, gaps / 2).ToArray();
        if (gaps % 2 == 1) spacing[^1] = 3;
        return spacing;
    }

    /// <summary>
    /// Panel limits as fractions of the first-to-last purlin length: [2, 3] gives 0, 0.4, 1.
    /// </summary>
    public double[] GetEpsilonBracing(int[] spacing)
    {
        double total = spacing.Sum();
        var epsilons = new List<double> { 0 };
        double sum = 0;
        foreach (int s in spacing)
        {
            sum += s;
            epsilons.Add(sum / total);
        }
        return [.. epsilons];
    }
}
