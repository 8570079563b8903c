using Dalrino.Contracts.UI.Contreventement;

namespace Dalrino.Contracts.UI;

/// <summary>
/// Roof of the project. Along X: left cantilever, the spans between gantry lines, right
/// cantilever. Across: one plate (single slope) or two (left and right slope).
/// </summary>
public sealed class RoofingInput : IRoofingInput
{
    public List<PlateInput> Plates { get; set; } = [];
    public List<double> Spans { get; set; } = [];

    /// <summary>
    /// Roof length before the first gantry line, in metres.
    /// </summary>
    public double CantileverLeft { get; set; }

    /// <summary>
    /// Roof length after the last gantry line, in metres.
    /// </summary>
    public double CantileverRight { get; set; }

    /// <summary>
    /// Height of the roof line at Y = 0, in metres; AddedHeight raises it further.
    /// </summary>
    public double ReferenceHeight { get; set; }
    public double AddedHeight { get; set; }

    /// <summary>
    /// Wind friction coefficient c_fr of the roof surface (EN 1991-1-4 Table 7.10).
    /// </summary>
    public double FrictionCoefficient { get; set; } = 0.04;

    /// <summary>
    /// Purlins of each plate, paired with Plates by index.
    /// </summary>
    public List<PurlinInput> PurlinInputs { get; set; } = [];
    public ContreventementInput Contreventement { get; set; } = new();

    /// <summary>
    /// X of gantry line i: the left cantilever plus the spans before it. With cantilever 1 and
    /// spans 5, 6: line 0 at 1, line 1 at 6, line 2 at 12.
    /// </summary>
    public double GetXPosition(int i) => CantileverLeft + Spans.Take(i).Sum();

    /// <summary>
    /// Roof length along X, cantilevers included.
    /// </summary>
    public double GetTotalLength() => CantileverLeft + Spans.Sum() + CantileverRight;
}
