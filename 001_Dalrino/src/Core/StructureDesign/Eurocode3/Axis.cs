namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Bending axis of a section in a frame buckling calculation: X the major axis (I_y), Y the minor
/// axis (I_z).
/// </summary>
public enum Axis
{
    X,
    Y,
}
