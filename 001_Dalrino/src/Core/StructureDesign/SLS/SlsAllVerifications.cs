namespace Dalrino.Core.StructureDesign.SLS;

/// <summary>Vérification de flèche d'un axe en un point : flèche relative (m), limite L/Divider.</summary>
public sealed record SlsAxisVerification(double Deflection, double Limit)
{
    public double Ratio => Limit > 0 ? Math.Abs(Deflection) / Limit : 0;
}

/// <summary>Vérifications ELS d'une combinaison en une position, pour Y, Z (wmax) et Y3, Z3 (w3).</summary>
public sealed class SlsAllVerifications
{
    public SlsAxisVerification? Y { get; set; }
    public SlsAxisVerification? Z { get; set; }
    public SlsAxisVerification? Y3 { get; set; }
    public SlsAxisVerification? Z3 { get; set; }

    public IEnumerable<(string Axis, SlsAxisVerification Verification)> All()
    {
        if (Y != null) yield return ("Y", Y);
        if (Z != null) yield return ("Z", Z);
        if (Y3 != null) yield return ("Y3", Y3);
        if (Z3 != null) yield return ("Z3", Z3);
    }
}
