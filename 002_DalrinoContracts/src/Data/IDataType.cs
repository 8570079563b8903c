namespace Dalrino.Contracts.Data;

/// <summary>
/// One named field of a <see cref="Verification"/>.
/// </summary>
public interface IDataType
{
    string Name { get; }

    object? Value { get; }

    /// <summary>
    /// True when a callback writes the value back to its input.
    /// </summary>
    bool IsEditable { get; }

    /// <summary>
    /// Stores the value and passes it to the callback, if any.
    /// </summary>
    void SetValue(object? value);
}

/// <summary>
/// Typed base of the data fields; SetName and SetCallback return the concrete type so calls chain.
/// </summary>
public abstract class DataType<TSelf, T> : IDataType where TSelf : DataType<TSelf, T>
{
    protected DataType(T value) => Value = value;

    public string Name { get; private set; } = string.Empty;
    public T Value { get; private set; }
    public Action<T>? Callback { get; private set; }
    public bool IsEditable => Callback != null;

    object? IDataType.Value => Value;

    public TSelf SetName(string name)
    {
        Name = name;
        return (TSelf)this;
    }

    public TSelf SetCallback(Action<T> callback)
    {
        Callback = callback;
        return (TSelf)this;
    }

    public void SetValue(T value)
    {
        Value = value;
        Callback?.Invoke(value);
    }

    void IDataType.SetValue(object? value) => SetValue((T)value!);
}
