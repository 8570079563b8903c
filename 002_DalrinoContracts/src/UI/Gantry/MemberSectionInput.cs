/*
 * Simple holders that pair a material with a profile section for one member, with display strings
 * built from their parts.
 */
namespace Dalrino.Contracts.UI.Gantry;

/// <summary>
/// Inputs d'un élément de charpente métallique : matériau et profil.
/// </summary>
public class MemberSectionInput
{
    public MemberSectionInput(MaterialItem material, SectionItem section)
    {
        Material = material;
        Section = section;
    }

    public MaterialItem Material { get; }
    public SectionItem Section { get; }
}

public class MaterialItem
{
    public override string ToString()
    {
        // Joined by a spaced dash; under string concatenation a null part becomes empty text.
        return Name + " - " + Standard;
    }

    public string Name { get; set; }
    public string Standard { get; set; }
}

public class SectionItem
{
    public override string ToString()
    {
        // The order is reversed here: profile type first, then name.
        return ProfileType + " - " + Name;
    }

    public string Name { get; set; }
    public string ProfileType { get; set; }
}
