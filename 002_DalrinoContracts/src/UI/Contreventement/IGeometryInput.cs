namespace Dalrino.Contracts.UI.Contreventement;

/// <summary>
/// Geometry of a vertical bracing beyond the bay it stands in.
/// </summary>
public interface IGeometryInput
{
}
