namespace Dalrino.Contracts.UI;

public interface IRoofingInput
{
    /// <summary>
    /// Span lengths between consecutive gantry lines, in metres, along X.
    /// </summary>
    List<double> Spans { get; }
}
