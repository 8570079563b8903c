namespace Dalrino.Contracts.Data;

/// <summary>
/// Description of an input's fields: a title, the fields, and a second list of extra fields.
/// </summary>
public sealed class Verification
{
    private Verification(string title, IReadOnlyList<IDataType> data, IReadOnlyList<IDataType> additionalData, string? description)
    {
        Title = title;
        Data = data;
        AdditionalData = additionalData;
        Description = description;
    }

    public string Title { get; }
    public IReadOnlyList<IDataType> Data { get; }
    public IReadOnlyList<IDataType> AdditionalData { get; }
    public string? Description { get; }

    public static Verification Create(string title, List<IDataType> data, List<IDataType>? additionalData = null, string? description = null)
        => new(title, data, additionalData ?? [], description);
}
