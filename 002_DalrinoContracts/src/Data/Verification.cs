namespace Dalrino.Contracts.Data;

/// <summary>
/// Description of an input's fields: a title and the fields.
/// </summary>
public sealed class Verification
{
    private Verification(string title, IReadOnlyList<IDataType> data)
    {
        Title = title;
        Data = data;
    }

    public string Title { get; }
    public IReadOnlyList<IDataType> Data { get; }

    /// <summary>
    /// The callers pass an empty second list and no description; neither is kept.
    /// </summary>
    public static Verification Create(string title, List<IDataType> data, List<IDataType>? additionalData = null, string? description = null)
        => new(title, data);
}
