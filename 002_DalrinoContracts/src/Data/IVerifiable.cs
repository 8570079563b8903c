namespace Dalrino.Contracts.Data;

/// <summary>
/// An input that can describe its editable fields.
/// </summary>
public interface IVerifiable
{
    Verification ToVerification();
}
