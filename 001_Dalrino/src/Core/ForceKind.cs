namespace Dalrino.Core;

/// <summary>Family of a load case; a load case is keyed (ForceKind, id).</summary>
public enum ForceKind
{
    /// <summary>Permanent loads G (own weight and the roof's permanent load).</summary>
    Permanent,
    /// <summary>Snow, persistent situation (EN 1991-1-3).</summary>
    Snow,
    /// <summary>Exceptional snow sAd, accidental situation (EN 1990 6.11).</summary>
    SnowAccidental,
    Wind
}
