namespace Dalrino.Contracts.Data;

/// <summary>
/// A colour as 0xRRGGBB.
/// </summary>
public sealed class ColorData(uint value) : DataType<ColorData, uint>(value);
