namespace Dalrino.Contracts.Data;

/// <summary>
/// A choice among <see cref="Choices"/>.
/// </summary>
public sealed class EnumData<T>(T value, IReadOnlyList<T> choices) : DataType<EnumData<T>, T>(value) where T : struct, Enum
{
    public IReadOnlyList<T> Choices { get; } = choices;
}
