namespace Dalrino.Core;

/// <summary>Times the calculation phases: <c>using (profiler?.Measure("name")) { ... }</c>.</summary>
public interface ICalcProfiler
{
    IDisposable Measure(string name, string category = "");
}
