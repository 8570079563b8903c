/*
 * Builds the analysis members of a two-slope portal frame: the left and right columns, the beam,
 * optional knee braces and cleats at the ridge. `Build` first works out geometry from the two roof
 * plates. It then resolves sections and material and computes buckling beta factors through
 * `BucklingGantry`. Those factors and the brace positions go to the per-member builders, whose
 * results are gathered into one list and given the input colour. The static helpers give column
 * anchor points from footing to eave, which `GetPointsNsCrossDiagonal` reuses at x = 0.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Load;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

public sealed class Building2S1Strategy : IGantryStrategy
{
    public GantryType Type => GantryType.Building2S1;

    /// <summary>
    /// The input is cast to `Building2S1GantryInput` without a check, so any other `IGantryInput`
    /// throws `InvalidCastException` here.
    /// </summary>
    public List<MemberParameters> Build(IGantryInput input, RoofingInput roofing)
    {
        var gantry = (Building2S1GantryInput)input;
        var families = gantry.Families;
        var dxSouce= gantry.MembersSections;

        double x = roofing.GetXPosition(gantry.SpanIndex);

        // Angles de toiture (rad)
        double thetaLeft = Math.PI / 180.0 * roofing.Plates[0].Angle;
        double thetaRight = Math.PI / 180.0 * roofing.Plates[1].Angle;
        // Effective rafter lengths leave out the cantilever part of each plate. The left plate
        // subtracts its left value and the right plate its right value.
        double slopeLeft = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double slopeRight = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double slopeTotal = slopeLeft + slopeRight;
        // `shift` is the left rafter's share of the combined length. For example, 6 and 4 give
        // 0.6. Both lengths being zero makes it NaN.
        double shift = slopeLeft / slopeTotal;
        // Column length from footing to eave. For example, junction height 8, slope 10 at 6° (sin
        // ≈ 0.1045) and footing depth 1 give 8 − 1.045 + 1 ≈ 7.955.
        double baseLeft = gantry.HeightAtJunction - slopeLeft * Math.Sin(thetaLeft) + gantry.FootingDepthLeft;
        double baseRight = gantry.HeightAtJunction - slopeRight * Math.Sin(thetaRight) + gantry.FootingDepthRight;

        // ---- Sections / Matériaux (IDs -> modèles) ----
        var beamSec = S(GantryMemberType.Beam);
        var colLSec = S(GantryMemberType.ColumnLeft);
        var colRSec = S(GantryMemberType.ColumnRight);
    
        var beam = SteelSection.GetByTypeAndName(beamSec.Section.ProfileType, beamSec.Section.Name);
        var colL = SteelSection.GetByTypeAndName(colLSec.Section.ProfileType, colLSec.Section.Name);
        var colR = SteelSection.GetByTypeAndName(colRSec.Section.ProfileType, colRSec.Section.Name);
      
        // One material, the beam's, is used for all three beta computations.
        var mat = SteelMaterial.GetByNameAndStandard(beamSec.Material.Name, beamSec.Material.Standard);

        // colonne 
        var foundationType = roofing.Contreventement.FoundationType;
        // A `Fixed` foundation sets the flag that selects `BiAppuiee` for the column end in
        // `BetaBiAppuyee`. Any other type selects `Encastree`.
        bool IsCB = foundationType == FoundationType.Fixed;
        double betaColL = BetaBiAppuyee(slopeLeft, beam, baseLeft, colL, mat, IsCB);
        double betaColR = BetaBiAppuyee(slopeRight, beam, baseRight, colR, mat, IsCB);
        // The beam beta uses the combined rafter length, with both columns as neighbouring
        // members.
        double betaBeam = BetaBiAppuyee(slopeTotal, beam, baseLeft, colL, baseRight, colR, mat, IsCB);

        double betaCbv, betaCbvr;
        // Only the first bracing object is read. Its absence leaves `palleCB` null, which sends
        // control to the fallback branch.
        var contrevent = roofing.Contreventement.Objects.Count > 0 ? roofing.Contreventement.Objects[0]:null;
        var palleCB = contrevent?.VerticalBracings.OfType<ContreventementPaleeCadre>().FirstOrDefault();
        if (foundationType == FoundationType.Palee && palleCB != null)
        {
            int indexCbv=contrevent!.IndexCBV;
            // The bracing element length is the gap between the bay positions at `IndexCBV` and
            // the next index.
            var cbvElement = roofing.GetXPosition(indexCbv+1)- roofing.GetXPosition(indexCbv);
            var beam1 =SteelSection.GetByTypeAndName(palleCB.Beam.Section.ProfileType, palleCB.Beam.Section.Name);
            var col1 = SteelSection.GetByTypeAndName(palleCB.ColumnLeft.Section.ProfileType, palleCB.ColumnLeft.Section.Name);
            var col2 = SteelSection.GetByTypeAndName(palleCB.ColumnRight.Section.ProfileType, palleCB.ColumnRight.Section.Name);
            var mat1 = SteelMaterial.GetByNameAndStandard(palleCB.Beam.Material.Name, palleCB.Beam.Material.Standard);

            betaCbv = BetaBiAppuyee(cbvElement, beam1, baseLeft, col1, mat1, false);
            betaCbvr = BetaBiAppuyee(cbvElement, beam1, baseRight, col2, mat1, false);
        }
        else
        {
            // The fallback covers every case other than `Palee` with a frame bracing.
            // `CroixDeSaintAndre` gives 1, and everything else, including `Fixed`, gives 2.
            betaCbv = foundationType == FoundationType.CroixDeSaintAndre ? 1 : 2;
            betaCbvr = betaCbv;
        }

        // Bras de portée
        double? armLeft = gantry.ConnectionTypeLeft == EndConnectionType.Brace
            ? ShiftBeam(gantry.BraceShiftLeft / slopeLeft) : null;
        // The left arm maps [0,1] of the left rafter onto [0, shift], while the right arm maps
        // [0,1] of the right rafter onto [shift, 1]. For example, with shift 0.6, a left offset of
        // 1.5 on 6 gives 0.15, and a right offset of 1 on 4 gives 0.6 + 0.75 × 0.4 = 0.9.
        double? armRight = gantry.ConnectionTypeRight == EndConnectionType.Brace
            ? ShiftBrace((slopeRight - gantry.BraceShiftRight) / slopeRight) : null;

        // The beam builder is kept in a variable because it also supplies the purlin points for
        // the ridge cleats further down.
        var beamBuilder = new Building2S1Beam(betaBeam, armLeft, armRight, S2(GantryMemberType.Beam));

        List<MemberParameters> members =
        [
            new Building2S1ColumnLeft(betaColL, betaCbv, IsCB, S2(GantryMemberType.ColumnLeft))
                .Build(gantry, x, thetaLeft, roofing, colLSec),
            new Building2S1ColumnRight(betaColR, betaCbvr, IsCB, S2(GantryMemberType.ColumnRight))
                .Build(gantry, x, thetaRight, roofing, colRSec),
            beamBuilder
                .Build(gantry, x, thetaLeft, roofing, beamSec)
        ];



        // Braces are added only on sides whose connection type is `Brace`, matching the non-null
        // arms passed to the beam.
        if (gantry.ConnectionTypeLeft == EndConnectionType.Brace)
            members.Add(new Building2S1BraceLeft(S2(GantryMemberType.BraceLeft)).Build(gantry, x, thetaLeft,
                roofing, S(GantryMemberType.BraceLeft)));
        if (gantry.ConnectionTypeRight == EndConnectionType.Brace)
            members.Add(new Building2S1BraceRight(S2(GantryMemberType.BraceRight)).Build(gantry,  x, thetaRight, roofing,
                S(GantryMemberType.BraceRight)));

        // Cleats au niveau du sommet
        {
            var cleats = CleatDirector.GetCleats(
                beamBuilder.GetPurlinAssemblyPoints(
                    gantry, x, thetaLeft, roofing),
                roofing, true);

            // Cleats are wrapped with the other two constructor arguments left null.
            members.AddRange(cleats.Select(member => new MemberParameters(member, null, null)));
        }
        // Colour is applied after the cleats are appended, so they receive it too.
        foreach (var member in members)
            member.ColorRgb = input.ColorRgb;
        return members;

        MemberSectionInput S(GantryMemberType type)
        {
            // A member family for the type takes priority. Otherwise the section comes from
            // `dxSouce`.
            return families.TryGetValue(type, out var family) ? family.ToSectionInput() : dxSouce[type];
        }
        // Returns the family itself, or null, for the builders that accept it separately from the
        // section input.
        MemberFamily? S2(GantryMemberType type)
        {
            return families.TryGetValue(type, out var family) ? family : null;
        }
        double ShiftBeam(double value) => value * shift;
        double ShiftBrace(double value) => shift + value * (1 - shift);
    }

    /// <summary>
    /// Left column as a vertical segment at x. Y is negative by the horizontal run of the left
    /// rafter, and it runs from minus the footing depth up to the eave height.
    /// </summary>
    internal static List<Point> BuildAnchorPointAtHeight(Building2S1GantryInput gantry, double x, PlateInput plane)
    {
        // ɵ: côté gauche (plate[0]), ɵ': côté droit (plate[1])
        double theta = (Math.PI / 180.0) * plane.Angle;
        double slope = plane.Slope - plane.CantileverIntegrationSystemLeft;
        
        double y = -slope * Math.Cos(theta);
        double z =gantry.HeightAtJunction - slope * Math.Sin(theta);

        // La poteau de gauche doit commencer du repère fondation (négatif) et continue vers le haut
        var start = new Point(x, y, -gantry.FootingDepthLeft);
        var end = new Point(x, y, z);
        return [start, end];
    }

    internal static List<Point> BuildRightAnchorPointAtHeight(Building2S1GantryInput gantry, double x, PlateInput pente)
    {
        // ɵ: côté gauche (plate[0]), ɵ': côté droit (plate[1])
        double theta = (Math.PI / 180.0) * pente.Angle;
        double slope = pente.Slope - pente.CantileverIntegrationSystemRight;
        // Bord droit (bas)
        double y = slope * Math.Cos(theta);
        double z = gantry.HeightAtJunction - slope * Math.Sin(theta);

        // La poteau de droit doit commencer du repère fondation (négatif) et continue vers le haut
        var start = new Point(x, y, -gantry.FootingDepthRight);
        var end = new Point(x, y, z);
        return [start, end];
    }

    internal static List<(Point pw1, Point pw2)> BuildCrossDiagonalPoints(LoadingPlate loadingPlate, RoofingInput f)
    {
        return CroixDeSaintAndreDirector.GetAllPointDiagonal(loadingPlate, f);
    }

    internal static List<Point[]> GetPointsNsCrossDiagonal(Building2S1GantryInput gantry, RoofingInput f)
    {
        var startPoints = BuildAnchorPointAtHeight(gantry, 0, f.Plates[0]);
        var endPoint = BuildRightAnchorPointAtHeight(gantry, 0, f.Plates[1]);
        var listPff = new List<Point[]>();

        // Each array repeats the column's bottom point twice, then its top point twice, with x
        // forced to 0.
        listPff.Add([new Point(0, startPoints[0].Y, startPoints[0].Z), new Point(0, startPoints[0].Y, startPoints[0].Z), new Point(0, startPoints[1].Y, startPoints[1].Z), new Point(0, startPoints[1].Y, startPoints[1].Z)]);
        listPff.Add([new Point(0, endPoint[0].Y, endPoint[0].Z), new Point(0, endPoint[0].Y, endPoint[0].Z), new Point(0, endPoint[1].Y, endPoint[1].Z), new Point(0, endPoint[1].Y, endPoint[1].Z)]);
        return listPff;
    
    }

    private static double BetaBiAppuyee(double length, SteelSection steelSection, double length1, SteelSection steelSection1,
        SteelMaterial steelMaterial, bool isBiappuyee = true)
    {
        // The flag selects the end condition of the column slot. The beam slot is always
        // `EncastreLibre`.
        var msType = isBiappuyee ? BucklingMemberConfig.BiAppuiee : BucklingMemberConfig.Encastree;

        // This overload fills the first slot of `BucklingGantryBuilder.Create` with the column and
        // the fifth with the beam, leaving the rest null. Beta is read from the resulting
        // `BucklingGantry`.
        return new BucklingGantry(BucklingGantryBuilder.Create((steelSection1, steelMaterial, length1, msType, Axis.X), null, null, null, (steelSection, steelMaterial, length, BucklingMemberConfig.EncastreLibre, Axis.X), null, null))
            .Beta;
    }

    private static double BetaBiAppuyee(double length, SteelSection steelSection, double length1, SteelSection steelSection1, double length2, SteelSection steelSection2,
        SteelMaterial steelMaterial, bool isBiappuyee = true)
    {
        var msType = isBiappuyee ? BucklingMemberConfig.BiAppuiee : BucklingMemberConfig.Encastree;

        // This overload puts the beam in the first slot, the second column in the second slot and
        // the first column in the fifth slot. Both columns share the same end condition.
        return new BucklingGantry(BucklingGantryBuilder.Create((steelSection, steelMaterial, length, BucklingMemberConfig.EncastreLibre, Axis.X), (steelSection2, steelMaterial, length2, msType, Axis.X), null, null, (steelSection1, steelMaterial, length1, msType, Axis.X), null, null))
            .Beta;
    }
}
