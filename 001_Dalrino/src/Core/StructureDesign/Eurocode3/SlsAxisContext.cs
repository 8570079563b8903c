namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Intervalles d'un axe, limite L/Divider ; HasWeight = false retire la part des charges
/// permanentes (poids propre compris) de la flèche vérifiée.
/// </summary>
public sealed record SlsAxisContext(List<IntervalDisplacements> Intervals, double Divider, bool HasWeight);
