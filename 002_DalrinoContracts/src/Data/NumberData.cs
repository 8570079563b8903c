namespace Dalrino.Contracts.Data;

/// <summary>
/// A whole number (an index or a count).
/// </summary>
public sealed class NumberData(int value) : DataType<NumberData, int>(value);
