namespace Dalrino.Core.StructureDesign.SLS;

/// <summary>
/// Total : flèche sous la combinaison ELS caractéristique (wmax) ; Variable : part due aux seules
/// actions variables, combinaison moins les charges permanentes (w3, EN 1990 A1.4.3).
/// </summary>
public enum DisplacementLimitState
{
    Total,
    Variable
}
