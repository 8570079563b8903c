namespace Dalrino.Contracts.SectionParameter;

/// <summary>
/// Structural steel grade, SI units. F_y and F_u are the EN 1993-1-1 Table 3.1 values for
/// t ≤ 40 mm; E = 210 GPa, G = 81 GPa, ρ = 7850 kg/m³, α = 1.2e-5 /K (EN 1993-1-1 3.2.6).
/// </summary>
public class SteelMaterial : IMaterial
{
    public string Name { get; }
    public string Standard { get; }
    /// <summary>Yield strength f_y (Pa).</summary>
    public double F_y { get; }
    /// <summary>Ultimate tensile strength f_u (Pa).</summary>
    public double F_u { get; }
    public double E { get; }
    public double G { get; }
    public double Rho { get; }
    public double Alpha { get; }

    public SteelMaterial(string name, string standard, double fy, double fu,
        double e = 210e9, double g = 81e9, double rho = 7850, double alpha = 1.2e-5)
    {
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Standard = standard;
        F_y = fy;
        F_u = fu;
        E = e;
        G = g;
        Rho = rho;
        Alpha = alpha;
    }

    public IMaterial Clone() => new SteelMaterial(Name, Standard, F_y, F_u, E, G, Rho, Alpha);

    private static string _csvPath = "SectionParameter/Materials/steel_materials.csv";
    public static string CsvPath { get => _csvPath; set => _csvPath = value; }

    /// <summary>Columns: Name, Standard, fy, fu, E, G, rho, alpha (Pa, kg/m³, 1/K).</summary>
    public static IReadOnlyList<SteelMaterial> LoadFromCsv(string csvPath = null) =>
        CsvCatalogue.Load(CsvCatalogue.ResolvePath(csvPath, CsvPath), p => new SteelMaterial(p[0], p[1],
            CsvCatalogue.D(p[2]), CsvCatalogue.D(p[3]), CsvCatalogue.D(p[4]), CsvCatalogue.D(p[5]),
            CsvCatalogue.D(p[6]), CsvCatalogue.D(p[7])));

    /// <summary>Grade and standard are compared case-insensitively, as written.</summary>
    public static SteelMaterial GetByNameAndStandard(string name, string standard, string csvPath = null)
    {
        foreach (var mat in LoadFromCsv(csvPath))
            if (string.Equals(mat.Name, name?.Trim(), StringComparison.OrdinalIgnoreCase)
                && string.Equals(mat.Standard, standard?.Trim(), StringComparison.OrdinalIgnoreCase))
                return mat;
        throw new KeyNotFoundException($"Acier non trouvé : {name} ({standard})");
    }
}
