namespace Dalrino.Contracts.SectionParameter;

/// <summary>
/// Steel section of the catalogue, SI units (m, m², m⁴, m⁶). ProfileType is the shape family:
/// "I,H" (IPE, HEA, HEB; "IPE" for <see cref="CustomIPEGeometry"/>), "RHS" (square hollow),
/// "CHS" (circular hollow, H = B = D, T_w = T_f = t) and "Angle" (equal leg angle, H = B = leg).
/// For angles y and z are the principal axes u (symmetry axis, strong) and v (weak).
/// </summary>
public class SteelSection : IGeometry
{
    public string ProfileType { get; }
    public string Name { get; }
    public string MaterialType => "STEEL";
    /// <summary>Overall depth and width.</summary>
    public double H { get; }
    public double B { get; }
    /// <summary>Web and flange thickness (wall thickness for hollow sections and angles).</summary>
    public double T_w { get; }
    public double T_f { get; }
    /// <summary>R_1: root radius (outer corner radius for RHS); R_2: toe radius of angles, inner corner radius of RHS, = R_1 for I sections.</summary>
    public double R_1 { get; }
    public double R_2 { get; }
    public double A { get; }
    public double A_y { get; }
    public double A_z { get; }
    public double I_y { get; }
    public double I_z { get; }
    public double I_t { get; }
    public double I_w { get; }
    public double Wel_y { get; }
    public double Wel_z { get; }
    public double Wpl_y { get; }
    public double Wpl_z { get; }
    /// <summary>Shear centre relative to the centroid along y and z (0 for doubly symmetric sections).</summary>
    public double Y_s { get; }
    public double Z_s { get; }

    public SteelSection(string profileType, string name, double h, double b, double tw, double tf, double r1, double r2,
        double a, double ay, double az, double iy, double iz, double it, double iw,
        double welY, double welZ, double wplY, double wplZ, double ys, double zs)
    {
        ProfileType = profileType;
        Name = name;
        H = h; B = b; T_w = tw; T_f = tf; R_1 = r1; R_2 = r2;
        A = a; A_y = ay; A_z = az; I_y = iy; I_z = iz; I_t = it; I_w = iw;
        Wel_y = welY; Wel_z = welZ; Wpl_y = wplY; Wpl_z = wplZ; Y_s = ys; Z_s = zs;
    }

    public IGeometry Clone() => Blend(this, 0);

    /// <summary>
    /// Linear blend of every value (tapered members): t = 0 gives this section and t = 1 the other.
    /// Type and name stay those of this section. Any other geometry type returns a copy of this one.
    /// </summary>
    public IGeometry Interpolate(IGeometry other, double t) => Blend(other as SteelSection ?? this, t);

    private SteelSection Blend(SteelSection o, double t)
    {
        double L(double x, double y) => x + (y - x) * t;
        return new SteelSection(ProfileType, Name, L(H, o.H), L(B, o.B), L(T_w, o.T_w), L(T_f, o.T_f), L(R_1, o.R_1), L(R_2, o.R_2),
            L(A, o.A), L(A_y, o.A_y), L(A_z, o.A_z), L(I_y, o.I_y), L(I_z, o.I_z), L(I_t, o.I_t), L(I_w, o.I_w),
            L(Wel_y, o.Wel_y), L(Wel_z, o.Wel_z), L(Wpl_y, o.Wpl_y), L(Wpl_z, o.Wpl_z), L(Y_s, o.Y_s), L(Z_s, o.Z_s));
    }

    private static string _csvPath = "SectionParameter/Sections/steel_sections.csv";
    public static string CsvPath { get => _csvPath; set => _csvPath = value; }

    /// <summary>Columns in the constructor order, from ProfileType to Z_s.</summary>
    public static IReadOnlyList<SteelSection> LoadFromCsv(string csvPath = null) =>
        CsvCatalogue.Load(CsvCatalogue.ResolvePath(csvPath, CsvPath), p =>
        {
            var v = p.Skip(2).Take(19).Select(CsvCatalogue.D).ToArray();
            return new SteelSection(p[0], p[1], v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9],
                v[10], v[11], v[12], v[13], v[14], v[15], v[16], v[17], v[18]);
        });

    /// <summary>
    /// Finds the row with this type and name, or else the row named series + size, so that
    /// ("HEB", "180") finds "HEB180". Comparisons are case-insensitive.
    /// </summary>
    public static SteelSection GetByTypeAndName(string profileType, string name, string csvPath = null)
    {
        var all = LoadFromCsv(csvPath);
        bool Eq(string x, string y) => string.Equals(x, y?.Trim(), StringComparison.OrdinalIgnoreCase);
        return all.FirstOrDefault(s => Eq(s.ProfileType, profileType) && Eq(s.Name, name))
               ?? all.FirstOrDefault(s => Eq(s.Name, profileType?.Trim() + name?.Trim()))
               ?? throw new KeyNotFoundException($"Profilé non trouvé : {profileType} {name}");
    }
}
