/*
 * A material interface for wood, adding the kind of wood.
 */
namespace Dalrino.Contracts.SectionParameter;

public interface IWoodMaterial : IMaterial
{
    WoodType MaterialType { get; }
}
