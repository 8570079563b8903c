namespace Dalrino.Contracts.UI.Contreventement;

/// <summary>
/// Vertical bracing of a bay (X cross or palée frame).
/// </summary>
public interface IContreventementVertical : ISectionMemberInput
{
    IGeometryInput Geometry { get; }
    ISectionMemberInput Sections { get; }
}
