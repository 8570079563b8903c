namespace Dalrino.Contracts.Load.Climatic;

/// <summary>
/// Terrain category of EN 1991-1-4 Table 4.1 (III split into IIIa and IIIb as in the French
/// national annex).
/// </summary>
public enum RugosityCategory
{
    Category0,
    CategoryI,
    CategoryII,
    CategoryIIIa,
    CategoryIIIb,
    CategoryIV,
}
