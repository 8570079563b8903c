namespace Dalrino.Core.StructureDesign.SLS;

/// <summary>Repère des déplacements : global (X, Y, Z) ou local de la barre (x, y, z).</summary>
public enum DisplacementFrame
{
    Global,
    Local
}
