/*
 * Holds the single roof bracing member, which defaults to an S235 square hollow section. It
 * exposes that member both through Members and through a Verification named Bracing.
 */
using System.Collections.Generic;
using Dalrino.Contracts.Data;
using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI.Contreventement;

public sealed class ContreventementToiture : IVerifiable, ISectionMemberInput
{
    private MemberSectionInput _bracing = new MemberSectionInput(
    new MaterialItem
    {
        Name = "S235",
        Standard = "EN1993-1-1"
    },
    new SectionItem
    {
        Name = "HSS SQ120x8",
        ProfileType = "RHS"
    });

    public MemberSectionInput Bracing
    {
        get => _bracing;
        set => _bracing = value;
    }

    /// <summary>
    /// Rebuilt on each read, so replacing Bracing shows at once. The key "Bracing" is repeated in
    /// ToVerification, and the two must stay equal.
    /// </summary>
    public IReadOnlyDictionary<string, MemberSectionInput> Members => new Dictionary<string, MemberSectionInput>
    {
        { "Bracing", Bracing},
    };
    public Verification ToVerification()
    {

        var sections = new List<(string key, MemberSectionInput input)>
        {
            ("Bracing", Bracing)
        };

        return Verification.Create(
            "Bracing",
            [
                new MemberSectionListData(sections)
                    .SetName("Section"),
            ]);
    }
}
