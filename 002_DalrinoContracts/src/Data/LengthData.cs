namespace Dalrino.Contracts.Data;

/// <summary>
/// A length in metres.
/// </summary>
public sealed class LengthData(double value) : DataType<LengthData, double>(value);
