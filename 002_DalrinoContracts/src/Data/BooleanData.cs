/*
 * A true/false field of a Verification, with optional change callback.
 */
namespace Dalrino.Contracts.Data;

public sealed class BooleanData(bool value) : DataType<BooleanData, bool>(value);
