using System.Collections.Concurrent;
using System.Globalization;
using System.Text;

namespace Dalrino.Contracts.SectionParameter;

/// <summary>
/// Shared reading of the catalogue CSV files (same rules as <see cref="GluedLaminatedMaterial"/>):
/// '#' lines and blank lines skipped, quote-aware fields, invariant culture. Each file is parsed
/// once per full path and cached.
/// </summary>
internal static class CsvCatalogue
{
    private static readonly ConcurrentDictionary<string, object> Cache = new();

    /// <summary>
    /// An existing path is used as is; otherwise the file name is searched in
    /// &lt;dir&gt;/SectionParameter/&lt;Folder&gt;/ for the application directory and each of its parents.
    /// </summary>
    public static string ResolvePath(string csvPath, string defaultPath)
    {
        if (string.IsNullOrWhiteSpace(csvPath))
            csvPath = defaultPath;
        if (File.Exists(csvPath))
            return Path.GetFullPath(csvPath);

        var folder = Path.GetDirectoryName(defaultPath) ?? string.Empty;
        var fileName = Path.GetFileName(csvPath);
        for (var current = new DirectoryInfo(AppContext.BaseDirectory); current != null; current = current.Parent)
        {
            var candidate = Path.Combine(current.FullName, folder, fileName);
            if (File.Exists(candidate))
                return candidate;
        }
        throw new FileNotFoundException(csvPath);
    }

    public static IReadOnlyList<T> Load<T>(string fullPath, Func<string[], T> parse) =>
        (IReadOnlyList<T>)Cache.GetOrAdd(fullPath, p =>
        {
            var result = new List<T>();
            using var fs = new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var reader = new StreamReader(fs);
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith('#'))
                    continue;
                result.Add(parse(SplitLine(line)));
            }
            return result.AsReadOnly();
        });

    public static double D(string text) => double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

    /// <summary>Quotes toggle quoted mode and are dropped: a,"b,c",d gives a | b,c | d.</summary>
    public static string[] SplitLine(string text)
    {
        var result = new List<string>();
        bool inQuotes = false;
        var sb = new StringBuilder();
        foreach (char c in text)
        {
            if (c == '"') inQuotes = !inQuotes;
            else if (c == ',' && !inQuotes) { result.Add(sb.ToString().Trim()); sb.Clear(); }
            else sb.Append(c);
        }
        result.Add(sb.ToString().Trim());
        return result.ToArray();
    }
}
