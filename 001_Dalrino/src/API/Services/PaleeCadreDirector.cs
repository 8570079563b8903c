/*
 * Builds a braced frame across one bay. For each point set from the gantry strategy it adds two
 * columns, one at each end of the bay, and a beam joining them at the level of the set's fourth
 * point. Build picks the point source from the gantry's concrete type and wraps each Member in
 * MemberParameters through MakeVerticalMP or MakeHorizontalMP. The list holds column, column, beam
 * for each set in turn.
 */
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Core.Services;

namespace Dalrino.API.Services;

/// <summary>
/// Creates a braced frame bay: 2 columns + 1 horizontal beam for each gantry point set.
/// </summary>
public sealed class PaleeCadreDirector
{
    public List<MemberParameters> Build(ContreventementPaleeCadre input,IGantryInput gantry, RoofingInput roofing,  uint colorRgb = 0x000000)
    {
        var liste = new List<MemberParameters>();

        // Only Building1GantryInput and Building2S1GantryInput are handled; any other gantry type
        // gives null points and an empty result.
        var points = gantry switch{
            Building1GantryInput g1 => Building1Strategy.GetPurlinPoints(g1, roofing),
            Building2S1GantryInput g2 => Building2S1Strategy.GetPointsNsCrossDiagonal(g2, roofing),
            _ => null
        };
        if (points == null)
            return liste;

        // The bay index comes from the first bracing object, or 0 if there is none. x1 and x2 are
        // the X positions of that index and the next, so every set's columns share these two X
        // values.
        var travee = roofing.Contreventement.Objects.Count > 0 ? roofing.Contreventement.Objects[0].IndexCBV : 0;
        var x1 = roofing.GetXPosition(travee);
        var x2 = roofing.GetXPosition(travee + 1);

        for (int i = 0; i < points.Count; i++)
        {
            // The first point set uses ColumnLeft and every later set ColumnRight; the beam
            // section and material are looked up again on each pass.
            var member = i == 0 ? input.ColumnLeft : input.ColumnRight;

            var sectionColumn = SteelSection.GetByTypeAndName(member.Section.ProfileType, member.Section.Name);
            var sectionBeam = SteelSection.GetByTypeAndName(input.Beam.Section.ProfileType, input.Beam.Section.Name);
            var materialColumn = SteelMaterial.GetByNameAndStandard(member.Material.Name, member.Material.Standard);
            var materialBeam = SteelMaterial.GetByNameAndStandard(input.Beam.Material.Name, input.Beam.Material.Standard);

            // Each column runs from point 0 to point 3 of the set using only their Y and Z, and
            // the beam lies at point 3's Y and Z.
            double y1 = points[i][0].Y; double z1 = points[i][0].Z; double y2 = points[i][3].Y; double z2 = points[i][3].Z;

            //0 columns beam columns left
            liste.Add(MakeVerticalMP(BuildColonneLike(new Point(x1, y1, z1), new Point(x1, y2, z2), sectionColumn, materialColumn), colorRgb));//x1 is same
            //1 columns beam columns right
            liste.Add(MakeVerticalMP(BuildColonneLike(new Point(x2, y1, z1), new Point(x2, y2, z2), sectionColumn, materialColumn), colorRgb));//x2 is same
            //2 beam
            liste.Add(MakeHorizontalMP(BuildPoutre(new Point(x1, y2, z2), new Point(x2, y2, z2), sectionBeam, materialBeam), colorRgb));
        }

        return liste;
    }

    static MemberParameters MakeVerticalMP(Member member, uint colorRgb)
    {
        // Buckling lengths are bounded at both ends; compared with MakeHorizontalMP, only the tt
        // and v releases differ, being set at the start only.
        double[] fixedPoints = [0, 1];
        return MemberParameterBuilder.Create(member.GetMemberLength())
                .WithLateralBucklingUp(fixedPoints).WithLateralBucklingDown(fixedPoints)
                .WithBucklingTorsion(fixedPoints)
                .WithBucklingY(fixedPoints).WithBucklingZ(fixedPoints)
                .WithReleases(yy: fixedPoints,
                zz: fixedPoints,
                tt: [0],
                v: [0])
                .Build(member, colorRgb);
    }

    static MemberParameters MakeHorizontalMP(Member member, uint colorRgb)
    {
        // Same as MakeVerticalMP, except that the tt and v releases are set at both ends.
        double[] fixedPoints = [0, 1];
        return MemberParameterBuilder.Create(member.GetMemberLength())
                .WithLateralBucklingUp(fixedPoints).WithLateralBucklingDown(fixedPoints)
                .WithBucklingTorsion(fixedPoints)
                .WithBucklingY(fixedPoints).WithBucklingZ(fixedPoints)
                .WithReleases(yy: fixedPoints,
                zz: fixedPoints,
                tt: fixedPoints,
                v: fixedPoints)
                .Build(member, colorRgb);
    }

    /// <summary>
    /// Builds a vertical column member.
    /// </summary>
    static Member BuildColonneLike(
        Point top,
        Point bottom,
        SteelSection? steelSection,
        SteelMaterial? steelMaterial)
    {
        var director = new MemberDirector();
        var member = new Member();
        director.SetName(member, MemberNames.Default.Column());
        director.SetPointsDataLinear(member, top, bottom, steelSection, steelMaterial, false, false);
        director.AddCharacteristic(member, new AssemblyChar(0.0));
        director.AddCharacteristic(member, new AssemblyChar(1.0));
        // Unlike BuildPoutre, the fixed point is set only at the start, for both flags.
        director.SetFixedPoint(member, new double[] { 0 }, true);
        director.SetFixedPoint(member, new double[] { 0 }, false);
        return member;
    }

    /// <summary>
    /// Builds the horizontal beam.
    /// </summary>
    static Member BuildPoutre(
        Point start,
        Point end,
        SteelSection? steelSection,
        SteelMaterial? steelMaterial)
    {
        var director = new MemberDirector();
        var member = new Member();
        director.SetName(member, MemberNames.Default.Beam());
        director.SetPointsDataLinear(member, start, end, steelSection, steelMaterial, false, false);
        director.AddCharacteristic(member, new AssemblyChar(0.0));
        director.AddCharacteristic(member, new AssemblyChar(1.0));
        director.SetFixedPoint(member, new double[] { 0, 1 }, true);
        director.SetFixedPoint(member, new double[] { 0, 1 }, false);
        return member;
    }
}
