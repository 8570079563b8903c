using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Core.StructureDesign.Eurocode3;

internal enum SectionShape { I, RHS, CHS, Angle, Other }

/// <summary>
/// Caractéristiques d'une section acier utilisées par les vérifications (SI), avec la forme
/// déduite du type de profil (ou de VerificationProfileOverride).
/// </summary>
internal sealed record SectionData(SectionShape Shape, double H, double B, double Tw, double Tf, double R,
    double A, double Avy, double Avz, double Iy, double Iz, double It, double Iw,
    double Wely, double Welz, double Wply, double Wplz, double Ys, double Zs)
{
    /// <summary>Null pour une géométrie qui n'est pas une section acier (rien n'est vérifié).</summary>
    /// <remarks>k sections côte à côte (MultipliedGeometry) : aires, inerties et modules multipliés par k.</remarks>
    public static SectionData? From(IGeometry geometry, string? profileOverride = null)
    {
        double k = 1;
        if (geometry is MultipliedGeometry m) { k = m.Factor; geometry = m.Base; }
        return geometry is not SteelSection s ? null
            : new(ShapeOf(profileOverride ?? s.ProfileType), s.H, s.B, s.T_w, s.T_f, s.R_1, k * s.A, k * s.A_y, k * s.A_z,
                  k * s.I_y, k * s.I_z, k * s.I_t, k * s.I_w, k * s.Wel_y, k * s.Wel_z, k * s.Wpl_y, k * s.Wpl_z, s.Y_s, s.Z_s);
    }

    public static SectionShape ShapeOf(string profileType)
    {
        var t = profileType.ToUpperInvariant();
        if (t.Contains("CHS")) return SectionShape.CHS;
        if (t.Contains("RHS") || t.Contains("SHS") || t.Contains("HSS")) return SectionShape.RHS;
        if (t.StartsWith("ANGLE") || t.StartsWith("L")) return SectionShape.Angle;
        if (t.Contains('I') || t.StartsWith("HE")) return SectionShape.I;
        return SectionShape.Other;
    }
}
