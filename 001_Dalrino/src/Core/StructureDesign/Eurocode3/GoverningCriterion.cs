namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Valeur maximale d'un critère sur la barre, avec sa combinaison et sa position.</summary>
public sealed record GoverningCriterion(UlsCriterion Criterion, double Ratio, string Combination, double Position);
