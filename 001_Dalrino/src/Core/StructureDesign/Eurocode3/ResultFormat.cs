namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Résultats éléments finis de la barre vérifiée, par combinaison puis par position.</summary>
public sealed class ResultFormat
{
    public Dictionary<string, Dictionary<double, InternalForces>> Forces { get; } = new();
    public Dictionary<string, Dictionary<double, MemberDisplacement>> Displacements { get; } = new();
}
