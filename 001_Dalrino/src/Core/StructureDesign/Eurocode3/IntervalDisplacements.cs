namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Intervalle de vérification de flèche : la flèche est mesurée par rapport à la corde joignant
/// les extrémités maintenues (ou par rapport à la seule extrémité maintenue pour une console).
/// </summary>
public sealed class IntervalDisplacements
{
    public double Start { get; set; }
    public double End { get; set; } = 1;
    public double Length { get; set; }
    public bool IsStartFixed { get; set; }
    public bool IsEndFixed { get; set; }
    public bool IsCantileverBehaviour { get; set; }

    public bool Contains(double position) => position >= Start - 1e-9 && position <= End + 1e-9;
}
