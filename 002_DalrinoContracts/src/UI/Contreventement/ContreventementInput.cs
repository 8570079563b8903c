/*
 * Builds the bracing input model and turns it into editable verification data.
 * ContreventementCroix supplies a single cross member and lists it as one profile entry.
 * ContreventementInput holds the foundation type, colour and gap shared by a list of bracing
 * objects. Its ToVerification flattens all of them into one data list whose callbacks write edits
 * straight back onto these same input objects.
 */
using System.ComponentModel;

using Dalrino.Contracts.Data;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;

namespace Dalrino.Contracts.UI.Contreventement;

/// <summary>
/// Vertical bracing gantry (X cross).
/// </summary>
public sealed class ContreventementCroix : IContreventementVertical
{
    /// <summary>
    /// The cross has no geometry of its own; only its member section is edited.
    /// </summary>
    public IGeometryInput Geometry => GeometryInput.None;

    public MemberSectionInput Croix { get; set; } = new(
        new MaterialItem
        {
            Name = UiResources.S235,
            Standard = UiResources.Standard_NF_P22_311,
        },
        new SectionItem
        {
            Name = UiResources.L150X150X8,
            ProfileType = UiResources.Profile_L,
        });

    /// <summary>
    /// A new dictionary is built on each read, so changes made to it are lost; assigning Croix is
    /// the way to change the member.
    /// </summary>
    public IReadOnlyDictionary<string, MemberSectionInput> Members => new Dictionary<string, MemberSectionInput>
    {
        [UiResources.Cross] = Croix,
    };

    /// <summary>
    /// The class is its own section source, so callers reading Sections get the Members dictionary
    /// above.
    /// </summary>
    public ISectionMemberInput Sections => this;

    public Verification ToVerification()
    {
        var dataList = new List<IDataType>
        {
            new MemberSectionListData(
                new List<(string Name, MemberSectionInput Section)>
                {
                    (UiResources.Cross, Croix),
                })
                .SetName(UiResources.DataMembersProfile),
        };

        return Verification.Create(
            UiResources.Cross,
            dataList,
            [],
            null);
    }
}

/// <summary>
/// Root contreventement input — collection of bracing objects, each with
/// its roofing bracing and vertical bracings.
/// </summary>
public sealed class ContreventementInput : IVerifiable, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    private FoundationType foundationType;

    /// <summary>
    /// Foundation type — shared by all contreventement objects.
    /// </summary>
    public FoundationType FoundationType
    {
        get => foundationType;
        set
        {
            // Equal values return early, so PropertyChanged fires only when the value really
            // changes.
            if (foundationType == value)
            {
                return;
            }

            foundationType = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(UiResources.PropertyFoundationType));
        }
    }

    public uint ColorRgb { get; set; } = 0x6B8E23u;

    /// <summary>
    /// Gap between adjacent members. Default 0.1.
    /// </summary>
    public double GapCleat { get; set; } = 0.1;

    public List<ContreventementObject> Objects { get; set; } = [new ContreventementObject()];

    public Verification ToVerification()
    {
        return ToVerification(allowHinged: true);
    }

    public Verification ToVerification(bool allowHinged)
    {
        // With allowHinged false the user can pick only Fixed; otherwise every FoundationType
        // value is offered, in declaration order.
        var foundationTypes = allowHinged
            ? Enum.GetValues<FoundationType>().ToList()
            : [FoundationType.Fixed];

        var dataList = new List<IDataType>
        {
            new Data.ColorData(ColorRgb)
                .SetName("Color")
                .SetCallback(v => ColorRgb = v),
            new EnumData<FoundationType>(this.FoundationType, foundationTypes)
                .SetName(UiResources.ContreventementFoundationType)
                .SetCallback(v => this.FoundationType = v),
            new LengthData(GapCleat)
                .SetName(UiResources.ContreventementGapCleat)
                .SetCallback(v => GapCleat = v),
        };

        // Each object adds two entries after the three shared ones: its gantry index and one
        // combined profile list. For two objects the list holds 3 + 2 × 2 = 7 entries.
        foreach (var obj in Objects)
        {
            // Each callback captures its own object, so editing one index changes only that
            // object.
            var current = obj;

            dataList.Add(new NumberData(current.IndexCBV)
                .SetName(UiResources.DataGantryIndex)
                .SetCallback(v => current.IndexCBV = v));

            // The roofing bracing always comes first, then every vertical bracing's members in the
            // order the bracings and their Members dictionaries yield them.
            var sections = new List<(string Name, MemberSectionInput Section)>
            {
                (UiResources.DataRoofingBracing, current.Toiture.Bracing),
            };

            foreach (var vb in current.VerticalBracings)
            {
                foreach (var kvp in vb.Sections.Members)
                {
                    sections.Add((kvp.Key, kvp.Value));
                }
            }

            dataList.Add(new Data.MemberSectionListData(sections)
                .SetName(UiResources.DataMembersProfile));
        }

        return Verification.Create(
            UiResources.TerritoryContreventement,
            dataList,
            [],
            null);
    }
}
