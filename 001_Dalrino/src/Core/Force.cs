namespace Dalrino.Core;

/// <summary>A load of one load case (Kind, Id) on a member.</summary>
public abstract class Force
{
    protected Force(ForceKind kind, int id) { Kind = kind; Id = id; }

    public ForceKind Kind { get; }
    public int Id { get; }
    public (ForceKind Kind, int Id) Key => (Kind, Id);
}
