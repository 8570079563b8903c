namespace Dalrino.Core.StructureDesign.SLS;

/// <summary>Translation d'un point (m) dans le repère de la clé.</summary>
public readonly record struct DisplacementValue(double X, double Y, double Z)
{
    public static DisplacementValue operator -(DisplacementValue a, DisplacementValue b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
}
