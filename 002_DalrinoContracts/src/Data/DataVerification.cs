namespace Dalrino.Contracts.Data;

/// <summary>
/// A nested verification shown as one field.
/// </summary>
public sealed class DataVerification(Verification value) : DataType<DataVerification, Verification>(value);
