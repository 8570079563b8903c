namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Role of a member in a gantry, and the key its input stores the section under.
/// </summary>
public enum GantryMemberType
{
    Column,
    ColumnLeft,
    ColumnRight,
    Beam,
    BeamLeft,
    BeamRight,
    BraceLeft,
    BraceRight,
    Brace,
    Purlin,
    Bracing,
    lierneDeToiture,
}
