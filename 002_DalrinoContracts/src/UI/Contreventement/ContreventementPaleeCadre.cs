/*
 * Describes a frame-type vertical bracing made of two columns and a beam. Each member is a
 * MemberSectionInput that starts as S235 under EN1993-1-1, with HEA200 columns and an HEB300 beam.
 * The members are exposed both as a keyed dictionary and as the list inside its Verification, and
 * both use the keys ColumnA, ColumnB and Beam.
 */
using System.Collections.Generic;
using Dalrino.Contracts.Data;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI.Contreventement;

public sealed class ContreventementPaleeCadre : IContreventementVertical, ISectionMemberInput, IVerifiable
{
    /// <summary>
    /// Carries no separate geometry; the value is always GeometryInput.None.
    /// </summary>
    public IGeometryInput Geometry => GeometryInput.None;
    private MemberSectionInput _columnLeft = new MemberSectionInput(
    new MaterialItem
    {
        Name = "S235", Standard = "EN1993-1-1"
    },
    new SectionItem
    {
        Name = "HEA200",
        ProfileType = "I,H"
    });

    private MemberSectionInput _columnRight = new MemberSectionInput(
    new MaterialItem
    {
        Name = "S235", Standard = "EN1993-1-1"
    },
    new SectionItem
    {
        Name = "HEA200",
        ProfileType = "I,H"
    });

    private MemberSectionInput _beam = new MemberSectionInput(
    new MaterialItem
    {
        Name = "S235", Standard = "EN1993-1-1"
    },
    new SectionItem
    {
        Name = "HEB300",
        ProfileType = "I,H"
    });


    public MemberSectionInput ColumnLeft
    {
        get => _columnLeft;
        set => _columnLeft = value;
    }

    public MemberSectionInput ColumnRight
    {
        get => _columnRight;
        set => _columnRight = value;
    }

    public MemberSectionInput Beam
    {
        get => _beam;
        set => _beam = value;
    }

    /// <summary>
    /// A new dictionary is built on each read, so it always reflects the current ColumnLeft,
    /// ColumnRight and Beam; the left column maps to ColumnA and the right to ColumnB.
    /// </summary>
    public IReadOnlyDictionary<string, MemberSectionInput> Members => new Dictionary<string, MemberSectionInput>
    {
        { "ColumnA", ColumnLeft },
        { "ColumnB", ColumnRight },
        { "Beam", Beam },
    };

    /// <summary>
    /// Returns the object itself, which serves as its own ISectionMemberInput.
    /// </summary>
    public ISectionMemberInput Sections => this;


    // -------------------- Verification --------------------
    public Verification ToVerification()
    {

        // These keys repeat those of Members, so renaming one without the other makes the two
        // views disagree.
        var sections = new List<(string key, MemberSectionInput input)>
        {
            ("ColumnA", ColumnLeft),
            ("ColumnB", ColumnRight),
            ("Beam", Beam)
        };

        return Verification.Create(
            "CONTREVENTEMENTPALEECADRE",
            [
                new MemberSectionListData(sections)
                    .SetName("Section"),
            ]);
    }
}
