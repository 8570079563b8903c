using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.Core.Services;

/// <summary>A member with its ULS and SLS verification contexts and where it belongs.</summary>
public record class MemberParameters(Member Member, SteelVerificationMemberContext? Context = null,
    SlsMemberContext? SlsContext = null, GantryMemberType? MemberType = null)
{
    public Member MemberToFiniteElement => Member;
    public GantryMemberType? MemberType { get; set; } = MemberType;
    public uint ColorRgb { get; set; }
    /// <summary>Index of the gantry in AllGantries; -1 for the secondary members.</summary>
    public int GantryIndex { get; set; } = -1;
    public int PurlinVersantIndex { get; set; }
}
