/*
 * Kinds of wood material; glued laminated is the only one.
 */
namespace Dalrino.Contracts.SectionParameter;

public enum WoodType
{
    GluedLaminated
}
