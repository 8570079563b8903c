namespace Dalrino.Contracts.Data;

/// <summary>
/// One named field of a <see cref="Verification"/>.
/// </summary>
public interface IDataType
{
    string Name { get; }

    object? Value { get; }
}

/// <summary>
/// Typed base of the data fields; SetName and SetCallback return the concrete type so calls chain.
/// </summary>
public abstract class DataType<TSelf, T> : IDataType where TSelf : DataType<TSelf, T>
{
    protected DataType(T value) => Value = value;

    public string Name { get; private set; } = string.Empty;
    public T Value { get; private set; }
    private Action<T>? callback;

    object? IDataType.Value => Value;

    public TSelf SetName(string name)
    {
        Name = name;
        return (TSelf)this;
    }

    public TSelf SetCallback(Action<T> callback)
    {
        this.callback = callback;
        return (TSelf)this;
    }

    /// <summary>
    /// Stores the value and passes it to the callback, if any.
    /// </summary>
    public void SetValue(T value)
    {
        Value = value;
        callback?.Invoke(value);
    }
}
