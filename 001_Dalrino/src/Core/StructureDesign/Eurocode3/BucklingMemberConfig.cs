namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// End condition of a member in <see cref="BucklingGantry"/>. For a framing member (slots 2..7)
/// it is the condition at its far end and sets its stiffness factor k (sway frame, ENV 1993-1-1
/// Table E.1); for the studied member (slot 1) it is the condition of an end no member frames
/// into (distribution factor η: 0 fixed, 1 pinned).
/// </summary>
public enum BucklingMemberConfig
{
    /// <summary>Far end turning with the frame (k = 1.5); a free end of the studied member is pinned.</summary>
    Auto,
    /// <summary>Fixed (k = 1.0, η = 0).</summary>
    NcrChacificationLength,
    /// <summary>Fixed base of a column held at both ends of the frame (k = 1.0, η = 0).</summary>
    BiAppuiee,
    /// <summary>Pinned far end of a column on a hinged base (k = 0.5, η = 1).</summary>
    Encastree,
    /// <summary>Member fixed at the joint, far end turning with the frame (k = 1.5, η = 0).</summary>
    EncastreLibre,
}
