/*
 * Maps each GantryType to its registered IGantryStrategy, filled once from the injected
 * strategies.
 */
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.API.Services;

public sealed class GantryStrategySolver : IGantryStrategySolver
{
    private readonly Dictionary<GantryType, IGantryStrategy> _strategies;

    public GantryStrategySolver(IEnumerable<IGantryStrategy> strategies)
    {
        // ToDictionary throws ArgumentException if two strategies report the same Type.
        _strategies = strategies.ToDictionary(s => s.Type);
    }

    /// <summary>
    /// An unregistered type throws NotSupportedException instead of returning null.
    /// </summary>
    public IGantryStrategy Resolve(GantryType type) =>
        _strategies.TryGetValue(type, out var strategy)
            ? strategy
            : throw new NotSupportedException($"Type de portique non supporté : {type}");
}
