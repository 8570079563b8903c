/*
 * Holds the editable inputs of one two-sided gantry frame: two columns, a beam, and at each end
 * either a brace or a haunch. It supplies default member sections, copies itself for another span,
 * and checks its lengths against limits worked out from a roofing input. It also exposes its
 * editable values as a verification list whose callbacks write straight back into this object. The
 * length helpers and Validate read Plates[0] for the left side and Plates[1] for the right, so the
 * roofing must hold at least two plates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Text;
using Configuration;
using Dalrino.Contracts.Data;
using Dalrino.Contracts.Utils;

namespace Dalrino.Contracts.UI.Gantry;

public sealed class Building2S1GantryInput : IGantryInput, IStructureInput, IVerifiable
{
  public GantryType GantryKind => GantryType.Building2S1;
   
    private static readonly MaterialItem DefaultMaterial = new MaterialItem
    {
        Name = Local.S355
        ,
        Standard = Local.EN1993_1_1
    };
   
    private static readonly MaterialItem DefaultBracingMaterial = new MaterialItem
    {
        Name = Local.S275
        ,
        Standard = Local.EN1993_1_1
    };

    private Dictionary<GantryMemberType, MemberSectionInput> _membersData;
    private Dictionary<GantryMemberType, MemberFamily> _families;
   
    public List<int> SpanIds { get; set; } = new();

    public int SpanIndex { get; set; }

    public uint ColorRgb { get; set; } = 5227511;

    public double HeightAtJunction { get; set; } = 0;

    public double FootingDepthLeft { get; set; } = 0;
    public double FootingDepthRight { get; set; } = 0;

    public double BraceShiftLeft { get; set; } = 0;
    public double BraceShiftRight { get; set; } = 0;

    public double HeightBraceColumnLeft { get; set; } = 0;
    public double HeightBraceColumnRight { get; set; } = 0;

    public EndConnectionType ConnectionTypeLeft { get; set; } = EndConnectionType.Brace;
    public EndConnectionType ConnectionTypeRight { get; set; } = EndConnectionType.Brace;
    
    public double HaunchLengthLeft { get; set; } = 1;
    public double HaunchLengthRight { get; set; } = 1;


    /// <summary>
    /// Until SetMembers stores a dictionary, every read builds a fresh default set and keeps none
    /// of it. The defaults therefore follow the current connection types: switching
    /// ConnectionTypeLeft from Brace to Haunch makes the next read drop BraceLeft.
    /// </summary>
    public IReadOnlyDictionary<GantryMemberType, MemberSectionInput> MembersSections => 
      _membersData ?? CreateMembersData();

    /// <summary>
    /// Always yields ColumnLeft, ColumnRight and Beam with the main material. It adds a brace
    /// entry, with the bracing material, for each end set to Brace, so the result has three to five
    /// entries.
    /// </summary>
    private Dictionary<GantryMemberType, MemberSectionInput> CreateMembersData()
    {
        var data = new Dictionary<GantryMemberType, MemberSectionInput>()
        {
            { GantryMemberType.ColumnLeft, new MemberSectionInput(DefaultMaterial, new SectionItem { Name = Local.IPE600, ProfileType = Local.IPE }) },
            { GantryMemberType.ColumnRight, new MemberSectionInput(DefaultMaterial, new SectionItem { Name = Local.IPE600, ProfileType = Local.IPE }) },
            {  GantryMemberType.Beam, new MemberSectionInput(DefaultMaterial, new SectionItem { Name = StringTable.GetEntry120(), ProfileType = StringTable.GetEntry121() }) },
        };
        // Ends of any other connection type get no brace member, and the haunch has no section
        // entry of its own.
        if (ConnectionTypeLeft == EndConnectionType.Brace)
        {
            data[GantryMemberType.BraceLeft] = new MemberSectionInput(DefaultBracingMaterial, new SectionItem { Name = Local.CHS150, ProfileType = Local.CHS });
        }
        if (ConnectionTypeRight == EndConnectionType.Brace)
        {
            data[GantryMemberType.BraceRight] =  new MemberSectionInput(DefaultBracingMaterial, new SectionItem { Name = Local.CHS150, ProfileType = Local.CHS });
        }
        return data;
    }
    
    /// <summary>
    /// Keeps the caller's dictionary itself, so later edits to it show through here. Passing null
    /// brings back the generated defaults.
    /// </summary>
    public void SetMembers(Dictionary<GantryMemberType, MemberSectionInput> membersData)
    {
        _membersData = membersData;
    }
    
    /// <summary>
    /// When no families are set, each read returns a new empty dictionary.
    /// </summary>
    public IReadOnlyDictionary<GantryMemberType, MemberFamily> Families => _families ?? new();
    
    public void SetFamilies(Dictionary<GantryMemberType, MemberFamily> families)
    {
        _families = families;
    }

    /// <summary>
    /// Copies every scalar setting except SpanIds, which the new instance starts empty, and
    /// HeightAtJunction, which comes from the argument rather than from this instance.
    /// </summary>
    public IGantryInput CloneForSpan(int spanIndex, double heightAtJunction = 0)
    {
        var clone = new Building2S1GantryInput
        {
            SpanIndex = spanIndex,
            ColorRgb = ColorRgb,
            HeightAtJunction = heightAtJunction,
            FootingDepthLeft = FootingDepthLeft,
            FootingDepthRight = FootingDepthRight,
            BraceShiftLeft = BraceShiftLeft,
            BraceShiftRight = BraceShiftRight,
            HeightBraceColumnLeft = HeightBraceColumnLeft,
            HeightBraceColumnRight = HeightBraceColumnRight,
            ConnectionTypeLeft = ConnectionTypeLeft,
            ConnectionTypeRight = ConnectionTypeRight,
            HaunchLengthLeft = HaunchLengthLeft,
            HaunchLengthRight = HaunchLengthRight
        };
        // ToDictionary gives the clone its own map, while the entries still point to the same
        // section objects. When defaults are in use, this fixes the member set that matches the
        // connection types at the moment of cloning.
        clone.SetMembers(MembersSections.ToDictionary(kv => kv.Key, kv => kv.Value));
        // Families are copied only when set explicitly; otherwise the clone also falls back to the
        // empty default.
        if (_families != null)
        {
            clone.SetFamilies(_families.ToDictionary(kv => kv.Key, kv => kv.Value));
        }
        return clone;
    }
    

    /// <summary>
    /// Gives the total height minus the rise of the right plate over the right beam's length. For
    /// example, reference 6 plus added 0.5, with a 10° angle and a 10 m beam: 6.5 − 0.1763 × 10 ≈
    /// 4.74.
    /// </summary>
    public double getColumnRightLength(RoofingInput roofing)
    {
        return roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(roofing.Plates[1].Angle.ToRadians()) * this.getBeamRightLength(roofing);
    }
    
    public double getColumnLeftLength(RoofingInput roofing)
    {
        return roofing.ReferenceHeight + roofing.AddedHeight - Math.Tan(roofing.Plates[0].Angle.ToRadians()) * this.getBeamLeftLength(roofing);
    }
    
    /// <summary>
    /// The beam's length is the plate's slope length less the cantilever part on that side, for
    /// example 12 − 2 = 10.
    /// </summary>
    public double getBeamRightLength(RoofingInput roofing)
    {
        return roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
    }
    
    public double getBeamLeftLength(RoofingInput roofing)
    {
        return roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
    }

    /// <summary>
    /// The cast throws if the roofing is not a RoofingInput. Every check runs, so all the errors
    /// are gathered rather than stopping at the first one.
    /// </summary>
    public GantryValidationResult Validate(IRoofingInput roofing)
    {
        var errors = new List<string>();
        var roofData = (RoofingInput)roofing;

        // Footing depths must be strictly positive on both sides, whatever the connection type.
        if (FootingDepthLeft <= 0) errors.Add(Local.FootingDepthLeftValidation);
        if (FootingDepthRight <= 0) errors.Add(Local.FootingDepthRightValidation);
      
        if (ConnectionTypeLeft == EndConnectionType.Brace)
        {
            // The brace height must lie strictly inside the column. With a column of 4.74, a value
            // of 4.74 or 0 fails, while 2 passes; the message shows the column length as the upper
            // limit.
            if (HeightBraceColumnLeft <= 0 || HeightBraceColumnLeft >= getColumnLeftLength(roofData))
                errors.Add($"{StringTable.GetEntry185()}{getColumnLeftLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
            // The brace shift is bounded the same way, but by the beam length.
            if (BraceShiftLeft <= 0 || BraceShiftLeft >= getBeamLeftLength(roofData))
                errors.Add($"{StringTable.GetEntry188()}{getBeamLeftLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
        }
        else if (ConnectionTypeLeft == EndConnectionType.Haunch)
        {
            // A haunch must be shorter than the beam and longer than zero. Connection types other
            // than Brace and Haunch get no length check.
            if (HaunchLengthLeft <= 0 || HaunchLengthLeft >= getBeamLeftLength(roofData))
                errors.Add($"{StringTable.GetEntry189()}{getBeamLeftLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
        }

        if (ConnectionTypeRight == EndConnectionType.Brace)
        {
            if (HeightBraceColumnRight <= 0 || HeightBraceColumnRight >= getColumnRightLength(roofData))
                errors.Add($"{StringTable.GetEntry190()}{getColumnRightLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
            if (BraceShiftRight <= 0 || BraceShiftRight >= getBeamRightLength(roofData))
                errors.Add($"{StringTable.GetEntry191()}{getBeamRightLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
        }
        else if (ConnectionTypeRight == EndConnectionType.Haunch)
        {
            if (HaunchLengthRight <= 0 || HaunchLengthRight >= getBeamRightLength(roofData))
                errors.Add($"{StringTable.GetEntry192()}{getBeamRightLength(roofData).ToString(StringTable.GetEntry186())}{StringTable.GetEntry187()}");
        }

        // Valid only when no message was added; otherwise every message is returned, in check
        // order, left side first.
        return errors.Count == 0 ? GantryValidationResult.Valid : GantryValidationResult.Invalid(errors.ToArray());
    }

    /// <summary>
    /// Colour and footing depths are always listed. The brace or haunch fields appear only for the
    /// connection type active on that side, so the list has three to seven items.
    /// </summary>
    public Verification ToVerification()
    {
        var items = new List<IDataType>
        {
            new ColorData(ColorRgb).SetName(Local.Building2S1Color).SetCallback(f=>this.ColorRgb = f),
            new LengthData(FootingDepthLeft).SetName(Local.FootingDepthLeft).SetCallback(v => FootingDepthLeft = v),
            new LengthData(FootingDepthRight).SetName(Local.FootingDepthRight).SetCallback(v => FootingDepthRight = v)
        };
        
        if (ConnectionTypeLeft == EndConnectionType.Brace)
        {
            items.Add(new LengthData(BraceShiftLeft).SetName(Local.BraceShiftLeft).SetCallback(v => BraceShiftLeft = v));
            items.Add(new LengthData(HeightBraceColumnLeft).SetName(Local.HeightBraceColumnLeft).SetCallback(v => HeightBraceColumnLeft = v));
        }else if (ConnectionTypeLeft == EndConnectionType.Haunch)
        {
            items.Add(new LengthData(HaunchLengthLeft).SetName(Local.HaunchLengthLeft).SetCallback(v => HaunchLengthLeft = v));
        }

        if (ConnectionTypeRight == EndConnectionType.Brace)
        {
            items.Add(new LengthData(BraceShiftRight).SetName(Local.BraceShiftRight).SetCallback(v => BraceShiftRight = v));
            items.Add(new LengthData(HeightBraceColumnRight).SetName(Local.HeightBraceColumnRight).SetCallback(v => HeightBraceColumnRight = v));
        } else if (ConnectionTypeRight == EndConnectionType.Haunch)
        {
            items.Add(new LengthData(HaunchLengthRight).SetName(Local.HaunchLengthRight).SetCallback(v => HaunchLengthRight = v));
        }

        // The second, empty list is passed alongside the editable items.
        return Verification.Create(Local.Building2S1GantryConfig, items, new List<IDataType>());
    }
}
