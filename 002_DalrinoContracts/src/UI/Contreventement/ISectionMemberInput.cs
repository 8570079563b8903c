using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.UI.Contreventement;

public interface ISectionMemberInput
{
    /// <summary>
    /// Section of each member, keyed by member name.
    /// </summary>
    IReadOnlyDictionary<string, MemberSectionInput> Members { get; }
}
