/*
 * Holds one glued-laminated timber grade's strengths, stiffness moduli, density and thermal
 * coefficient, and builds such grades from a CSV catalogue. LoadFromCsv finds the file through
 * ResolveCsvPath, splits each data line with SplitCsvLine and maps the columns onto the
 * constructor. GetByName reloads the catalogue on every call and returns the first name match. The
 * static CsvPath is shared by all callers and serves as the default whenever no path is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dalrino.Contracts.SectionParameter;

public class GluedLaminatedMaterial : IMaterial, IWoodMaterial
{
    private readonly string _name;
    private readonly double _rho;
    private readonly double _alpha;
    private readonly string _standard;

    private readonly double _fc0gk;
    private readonly double _fc90k;
    private readonly double _ft0gk;
    private readonly double _ft90gk;
    private readonly double _fmgk;
    private readonly double _fvgk;
    private readonly double _frgk;

    private readonly double _e005;
    private readonly double _e0Avg;
    private readonly double _e9005;
    private readonly double _e90Avg;

    private readonly double _grg;
    private readonly double _grgAvg;
    private readonly double _ggAvg;
    private readonly double _gg;

    public string Name => _name;
    /// <summary>
    /// The general IMaterial stiffness E and shear modulus G resolve to E_005 and G_g, not to the
    /// averaged values.
    /// </summary>
    public double E => E_005;
    public double G => G_g;
    public double Rho => _rho;
    public double Alpha => _alpha;
    public string Standard => _standard;
    public WoodType MaterialType => WoodType.GluedLaminated;

    public double E_005 => _e005;
    public double E_0Avg => _e0Avg;
    public double E_9005 => _e9005;
    public double E_90Avg => _e90Avg;
    public double G_rg => _grg;
    public double G_rgAvg => _grgAvg;
    public double G_g => _gg;
    public double G_gAvg => _ggAvg;
    public double F_mgk => _fmgk;
    public double F_t0gk => _ft0gk;
    public double F_t90gk => _ft90gk;
    public double F_c0gk => _fc0gk;
    public double F_c90gk => _fc90k;
    public double F_vgk => _fvgk;
    public double F_rgk => _frgk;


    public GluedLaminatedMaterial(
        string name, string standard,
        double fmgk, double ft0gk, double ft90gk, double fc0gk, double fc90k, double fvgk, double frgk,
    double e005, double e0Avg, double e9005, double e90Avg,
    double grg, double grgAvg, double ggAvg, double gg,
    double rho, double alpha = 1.2E-5)
    {
        // Only the name is checked for null: standard may be null and no numeric value is
        // range-checked. Alpha defaults to 1.2E-5 when omitted.
        _name = name ?? throw new ArgumentNullException(nameof(name));
        _standard = standard;
        _fc0gk = fc0gk;
        _fc90k = fc90k;
        _ft0gk = ft0gk;
        _ft90gk = ft90gk;
        _fmgk = fmgk;
        _fvgk = fvgk;
        _frgk = frgk;

        _e005 = e005;
        _e0Avg = e0Avg;
        _e9005 = e9005;
        _e90Avg = e90Avg;

        _grg = grg;
        _grgAvg = grgAvg;
        _ggAvg = ggAvg;
        _gg = gg;

        _rho = rho;
        _alpha = alpha;
    }
    public IMaterial Clone()
    {
        // Arguments follow the constructor order, where ggAvg precedes gg, so G_gAvg is passed
        // ahead of G_g; swapping them would exchange the two moduli in the copy.
        return new GluedLaminatedMaterial(Name, Standard, F_mgk, F_t0gk, F_t90gk, F_c0gk, F_c90gk, F_vgk, F_rgk, E_005, E_0Avg, E_9005, E_90Avg, G_rg, G_rgAvg, G_gAvg, G_g, Rho, Alpha);
    }


    private static string _csvPath = "SectionParameter/Materials/glued_laminated.csv";
    /// <summary>
    /// Changing CsvPath affects every later load made without an explicit path, including GetByName
    /// with its default null argument.
    /// </summary>
    public static string CsvPath { get => _csvPath; set => _csvPath = value; }

    private static string ResolveCsvPath(string csvPath)
    {
        if (string.IsNullOrWhiteSpace(csvPath))
            csvPath = CsvPath;

        if (File.Exists(csvPath))
            return csvPath;

        // --- recherche dans tous les parents ---
        var fileName = System.IO.Path.GetFileName(csvPath);
        var current = new DirectoryInfo(AppContext.BaseDirectory);

        while (current != null)
        {
            var candidate = System.IO.Path.Combine(current.FullName, "SectionParameter/Materials", fileName);
            if (File.Exists(candidate))
                return candidate;

            current = current.Parent;
        }

        var fallback = Path.Combine(AppContext.BaseDirectory ?? string.Empty, csvPath);
        if (File.Exists(fallback))
            return fallback;

        throw new FileNotFoundException(csvPath);
    }
    public static IReadOnlyList<GluedLaminatedMaterial> LoadFromCsv(string csvPath)
    {
        // Reads the whole file on every call with nothing cached, so edits to the CSV appear on
        // the next load.
        var result = new List<GluedLaminatedMaterial>();

        using var fs = new FileStream(
            ResolveCsvPath(csvPath),
            FileMode.Open,
            FileAccess.Read,
            FileShare.ReadWrite);   // Share même si autre programme ouvre

        using var reader = new StreamReader(fs);

        string line;
        while ((line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            // Lines are trimmed first, so comment lines that start with # after indentation are
            // also skipped.
            if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#", StringComparison.OrdinalIgnoreCase))
                continue;

            var parts = SplitCsvLine(line);

            // Rows with fewer than 18 fields are dropped silently, and any columns beyond the
            // eighteenth are ignored.
            if (parts.Length < 18)
                continue;

            // The column order is not the constructor order: each Avg column comes just before its
            // partner (9/10, 11/12, 13/14, 15/16). Numbers are read in the invariant culture (dot
            // decimals); a bad number throws, which aborts the whole load.
            result.Add(new GluedLaminatedMaterial(
                name: parts[0].Trim('"'),
                standard: parts[1].Trim('"'),
                fmgk: CsvCatalogue.D(parts[2]),
                ft0gk: CsvCatalogue.D(parts[3]),
                ft90gk: CsvCatalogue.D(parts[4]),
                fc0gk: CsvCatalogue.D(parts[5]),
                fc90k: CsvCatalogue.D(parts[6]),
                fvgk: CsvCatalogue.D(parts[7]),
                frgk: CsvCatalogue.D(parts[8]),
                e005: CsvCatalogue.D(parts[10]),
                e0Avg: CsvCatalogue.D(parts[9]),
                e9005: CsvCatalogue.D(parts[12]),
                e90Avg: CsvCatalogue.D(parts[11]),
                grg: CsvCatalogue.D(parts[16]),
                grgAvg: CsvCatalogue.D(parts[15]),
                ggAvg: CsvCatalogue.D(parts[13]),
                gg: CsvCatalogue.D(parts[14]),
                rho: CsvCatalogue.D(parts[17]),
                alpha: 1.2E-5
            ));
        }

        return result;
    }

    /// <summary>
    /// Matching is ordinal and case-insensitive, so a name that differs only in letter case still
    /// matches. With duplicate names, the first row in the file wins, and a null csvPath falls back
    /// to CsvPath.
    /// </summary>
    public static GluedLaminatedMaterial GetByName(string name, string csvPath = null)
    {
        foreach (var mat in LoadFromCsv(csvPath))
        {
            if (string.Equals(mat.Name, name, StringComparison.OrdinalIgnoreCase))
                return mat;
        }

        throw new KeyNotFoundException("Matériau bois non trouvé : " + name);
    }

    /// <summary>
    /// Each quote toggles the quoted state and is itself dropped, so commas inside quotes stay in
    /// the field: a,"b,c",d yields a | b,c | d. A doubled quote toggles twice and leaves nothing
    /// behind. The last field is always added, so an empty line gives one empty field and a
    /// trailing comma gives a trailing empty field.
    /// </summary>
    private static string[] SplitCsvLine(string text)
    {
        var result = new List<string>();
        bool inQuotes = false;
        var sb = new StringBuilder();

        foreach (char c in text)
        {
            if (c == '"')
            {
                inQuotes = !inQuotes;
            }
            else if (c == ',' && !inQuotes)
            {
                result.Add(sb.ToString());
                sb.Clear();
            }
            else
            {
                sb.Append(c);
            }
        }

        result.Add(sb.ToString());
        return result.ToArray();
    }
}
