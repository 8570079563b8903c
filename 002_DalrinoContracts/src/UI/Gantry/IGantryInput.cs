/*
 * Sets the contract for gantry inputs: which spans they sit on, their member sections, cloning for
 * another span, and checks against a roofing input. By default, Validate reports Valid and
 * SetFamilies stores nothing.
 */
using Dalrino.Contracts.Data;

namespace Dalrino.Contracts.UI.Gantry;

public interface IGantryInput : IStructureInput, IVerifiable
{
    private static readonly IReadOnlyDictionary<GantryMemberType, MemberFamily> memberFamilies =
        new Dictionary<GantryMemberType, MemberFamily>();

    List<int> SpanIds { get; set; }


    /// <summary>
    ///     Índice del vano en el que estarán estos miembros.
    /// </summary>
    int SpanIndex { get; set; }

    IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections { get; }
    void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData);
    IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0);

    /// <summary>
    /// Unless an implementer overrides this, it returns the empty shared dictionary, because the
    /// default SetFamilies never fills it.
    /// </summary>
    IReadOnlyDictionary<GantryMemberType, MemberFamily> Families => memberFamilies;

    void SetFamilies(Dictionary<GantryMemberType, MemberFamily> families)
    {
    }

    GantryValidationResult Validate(IRoofingInput roofing)
    {
        return GantryValidationResult.Valid;
    }
}
