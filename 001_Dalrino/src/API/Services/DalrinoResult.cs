/*
 * Times calculation steps. The profiler's own stopwatch runs from construction and gives the
 * total. Each Measure call returns a scope that times one step and, when disposed, appends a
 * named, categorised entry. Entries keep disposal order, so nested scopes appear inner first.
 */
using Dalrino.Core;

namespace Dalrino.API.Services;

/// <summary>Une entrée du profiler : nom, catégorie, durée en ms.</summary>
public sealed record ProfilerEntry(string Name, string Category, long ElapsedMs);

/// <summary>Implémentation de <see cref="ICalcProfiler"/> basée sur un Stopwatch.</summary>
public sealed class CalcProfiler : ICalcProfiler
{
    private readonly List<ProfilerEntry> _entries = [];
    private readonly System.Diagnostics.Stopwatch _total = System.Diagnostics.Stopwatch.StartNew();

    public IReadOnlyList<ProfilerEntry> Entries => _entries;
    public long TotalMs => _total.ElapsedMilliseconds;

    /// <summary>
    /// Meant for a using block, and timing starts at this call.
    /// </summary>
    public IDisposable Measure(string name, string category = "")
        => new MeasureScope(this, name, category);

    public void Record(string name, string category, long ms)
        => _entries.Add(new ProfilerEntry(name, category, ms));

    private sealed class MeasureScope : IDisposable
    {
        private readonly CalcProfiler _owner;
        private readonly string _name, _category;
        private readonly System.Diagnostics.Stopwatch _sw = System.Diagnostics.Stopwatch.StartNew();

        public MeasureScope(CalcProfiler owner, string name, string category)
        {
            _owner = owner; _name = name; _category = category;
        }

        /// <summary>
        /// Each call to Dispose appends an entry.
        /// </summary>
        public void Dispose()
        {
            _sw.Stop();
            _owner.Record(_name, _category, _sw.ElapsedMilliseconds);
        }
    }
}
