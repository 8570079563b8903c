/*
 * Builds cross-bracing diagonals for each set of plate points of a gantry. The gantry's concrete
 * type decides how the point sets are computed, and any other type yields no sets. The section
 * comes from the first ContreventementCroix of the first contreventement object, or else from a
 * default S355 angle. Each point set becomes a LoadingPlateBracing, and two crossing diagonals are
 * built across the bay given by that object's IndexCBV.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Core.Services;

namespace Dalrino.API.Services;

public sealed class CroixDeSaintAndreDirector
{
    public List<MemberParameters> Build(
        IGantryInput gantry,
        RoofingInput roofing,
        uint colorRgb = 0)
    {
        List<Point[]> pl_roof = gantry switch
        {
            Building1GantryInput b1 => Building1Strategy.GetPurlinPoints(b1, roofing),
            Building2S1GantryInput b2 => Building2S1Strategy.GetPointsNsCrossDiagonal(b2, roofing),
            _ => new List<Point[]>()
        };

        // croix is null when there are no objects or when the first object has no
        // ContreventementCroix, and the default section below then applies.
        var croix = roofing.Contreventement.Objects.Count > 0
            ? roofing.Contreventement.Objects[0].VerticalBracings.OfType<ContreventementCroix>().FirstOrDefault()
            : null;

        var section = croix?.Croix ?? new MemberSectionInput(
            new MaterialItem { Name = "S355", Standard = "EN_10025" },
            new SectionItem { Name = "L 60×60×6", ProfileType = "Angle" });

        var profil = SteelSection.GetByTypeAndName(section.Section.ProfileType, section.Section.Name);
        var mat = SteelMaterial.GetByNameAndStandard(section.Material.Name, section.Material.Standard);

        var results = new List<MemberParameters>();

        foreach (var tmp in pl_roof)
        {
            var plateBracing = new LoadingPlateBracing(tmp, roofing);
            // Without contreventement objects nothing is built, even if point sets exist.
            foreach (var (pStart, pEnd) in roofing.Contreventement.Objects.Count > 0 ? GetAllPointDiagonal(plateBracing, roofing) : [])
            {

                results.Add(WrapMember(BuildBracingDiagonal(pStart, pEnd, profil, mat), colorRgb));
            }
        }
        return results;
    }
    /// <summary>
    /// Only Y and Z buckling positions are set, colorRgb is passed through to Build, and no
    /// MemberType is assigned.
    /// </summary>
    private static MemberParameters WrapMember(Member member, uint colorRgb)
        => MemberParameterBuilder.Create(member.GetMemberLength())
            .WithBucklingY(new[] { 0.0, 1.0 })
            .WithBucklingZ(new[] { 0.0, 1.0 })
            .Build(member, colorRgb);

    /// <summary>
    /// Both diagonals join Corners[0] at one bay edge to Corners[3] at the other. The second one
    /// swaps the X values, so the two cross.
    /// </summary>
    public static List<(Point PStart, Point PEnd)> GetAllPointDiagonal(LoadingPlate plate, RoofingInput main)
    {
        int index = main.Contreventement.Objects.Count > 0 ? main.Contreventement.Objects[0].IndexCBV : 0;

        double x_fromm = main.GetXPosition(index);
        double x_too = main.GetXPosition(index + 1);
        return [
                (new Point(x_fromm, plate.Corners[0].Y, plate.Corners[0].Z), new Point(x_too, plate.Corners[3].Y, plate.Corners[3].Z)),
                (new Point(x_too  , plate.Corners[0].Y, plate.Corners[0].Z), new Point(x_fromm, plate.Corners[3].Y, plate.Corners[3].Z))
                ];
    }

    /// <summary>
    /// Same hinges, assembly ends and fixed points as the bracing diagonals, with no mid node.
    /// </summary>
    private static Member BuildBracingDiagonal(Point start, Point end, SteelSection section, SteelMaterial material)
    {
        var director = new MemberDirector();
        var member = new Member();
        director.SetName(member, "Bracing");
        director.SetPointsDataLinear(member, start, end, section, material, false);
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, true, false), 0, Direction.Positive));
        director.AddCharacteristic(member, new HingeChar(new IsHinged(true, true, false, false), 1, Direction.Negative));
        director.AddCharacteristic(member, new AssemblyChar(0));
        director.AddCharacteristic(member, new AssemblyChar(1));
        director.SetFixedPoint(member, [0.0], true);
        director.SetFixedPoint(member, [0.0], false);
        return member;
    }
}
