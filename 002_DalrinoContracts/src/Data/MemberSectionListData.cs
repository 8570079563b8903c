using Dalrino.Contracts.UI.Gantry;

namespace Dalrino.Contracts.Data;

/// <summary>
/// The sections of a list of named members, in order; names may repeat.
/// </summary>
public sealed class MemberSectionListData(List<(string Name, MemberSectionInput Section)> value)
    : DataType<MemberSectionListData, List<(string Name, MemberSectionInput Section)>>(value);
