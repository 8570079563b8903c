/*
 * Models the right beam of a butterfly canopy gantry, mirroring the left beam on the second roof
 * plate. The member runs from the junction at HeightAtJunction to the right console tip, and every
 * fraction is measured from the junction (0) out to the tip (1). The gutter length,
 * Plates[1].Slope minus CantileverIntegrationSystemRight, is again the member length and the
 * divisor for those fractions. The ULS and SLS contexts and GetPurlinAssemblyPoints use the
 * fixed-point and purlin arrays the same way the left beam does.
 */
namespace Dalrino.API.Services;


using System;
using System.Collections.Generic;
using System.Linq;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Poutre gantry côté droit d'une butterfly canopy.
/// Deux points : jonction, puis pointe de console côté droit.
/// </summary>
public sealed class ButterflyGantryBeamRight : GantryMemberBase<ButterflyCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.BeamRight;

    public override string GetMemberName(ButterflyCanopyGantryInput input) => "Gantry beam right";

    public override List<Point> GetPoints(ButterflyCanopyGantryInput input, double xPos,
        double angleRad, RoofingInput roofing)
    {
        double h = input.HeightAtJunction;
        // Slope 5.5 and CantileverIntegrationSystemRight 0.5 give a gutter of 5.0.
        double rightGutter = roofing.Plates[1].Slope -
                             roofing.Plates[1].CantileverIntegrationSystemRight;
        // The tip lies on the positive y side of the junction, with the same height drop as the
        // left beam.
        Point pointConsole = new Point(xPos,
            rightGutter * Math.Cos(angleRad),
            h - rightGutter * Math.Sin(angleRad));
        // The junction comes first here, so fraction 0 is the junction and 1 the console tip.
        return [new Point(xPos, 0.0, h), pointConsole];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(ButterflyCanopyGantryInput input,
        double angleRad, RoofingInput roofing)
    {
        double rightGutter = roofing.Plates[1].Slope -
                             roofing.Plates[1].CantileverIntegrationSystemRight;
        double rightBrace = roofing.Plates[1].Slope - input.BraceShiftRight -
                            roofing.Plates[1].CantileverIntegrationSystemRight;

        // Purlins run from ei, CantileverIntegrationSystemLeft past the junction, out to the tip.
        // With 0.5 on a gutter of 5.0 and n = 4, ei is 0.1, d is 0.3, and purlins sit at 0.1, 0.4,
        // 0.7 and 1.0.
        double ei = roofing.Plates[1].CantileverIntegrationSystemLeft / rightGutter, ea = 1.0;
        int n = roofing.Plates[1].NumberPurlin;
        double d = (ea - ei) / (n - 1);
        List<Characteristic> characteristics = new List<Characteristic>();

        switch (input.ConnectionTypeRight)
        {
            case EndConnectionType.Brace:
                // rightBrace is already measured from the junction, the fraction origin here, so
                // there is no 1 - x flip as on the left: a shift of 1.5 on 5.0 gives 0.7.
                double pos = rightBrace / rightGutter;
                characteristics.Add(new AssemblyChar(pos));
                break;
            case EndConnectionType.Haunch:
                // The haunch sits HaunchLengthRight out from the junction, so 1.0 on 5.0 gives
                // 0.2. The second argument is 0.0 here, where the left beam passes 1.0.
                double haunchCenter = input.HaunchLengthRight / rightGutter;
                characteristics.Add(new HaunchChar(haunchCenter, 0.0, 1.0, isRebar: true));
                break;
        }
        // On this member the junction assembly sits at 0.
        characteristics.Add(new AssemblyChar(0));
        characteristics.AddRange(Enumerable.Range(0, n).Select(i => new AssemblyChar(ei + i * d)));
        return characteristics;
    }

    public override double[] GetFixedPointsY(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double rightGutter = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;

        double ei = roofing.Plates[1].CantileverIntegrationSystemLeft / rightGutter, ea = 1.0;
        int n = roofing.Plates[1].NumberPurlin;
        double d = (ea - ei) / (n - 1);

        // The junction at 0 is added before deduplication and sorting, giving [0, 0.1, 0.4, 0.7,
        // 1] for the example.
        return Enumerable.Range(0, n)
            .Select(i => ei + i * d).Append(0)
            .Distinct()
            .OrderBy(c => c)
            .ToArray();
    }

    /// <summary>
    /// Each result is the junction plus the brace or haunch fraction. For any other type, new
    /// double[1] is a single 0.0, the junction alone, just as the left beam keeps 1.0.
    /// </summary>
    public override double[] GetFixedPointsZ(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double rightGutter = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double rightBrace = roofing.Plates[1].Slope - input.BraceShiftRight -
                            roofing.Plates[1].CantileverIntegrationSystemRight;
        return input.ConnectionTypeRight switch
        {
            EndConnectionType.Brace => new[] { 0.0, rightBrace / rightGutter }.OrderBy(c => c).ToArray(),
            EndConnectionType.Haunch => new[] { 0.0, input.HaunchLengthRight / rightGutter }
                .OrderBy(c => c).ToArray(),
            _ => new double[1]
        };
    }

    /// <summary>
    /// A haunch adds the tip (1.0) for downward lateral buckling. Appending it after sorting keeps
    /// the array ordered while the haunch fraction does not exceed 1.
    /// </summary>
    public double[] GetFixedPointsLateralBucklingDown(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing)
    {
        double rightGutter = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double rightBrace =
            roofing.Plates[1].Slope - input.BraceShiftRight - roofing.Plates[1].CantileverIntegrationSystemRight;
        return input.ConnectionTypeRight switch
        {
            EndConnectionType.Brace => new[] { 0.0, rightBrace / rightGutter }.OrderBy(c => c)
                .ToArray(),
            EndConnectionType.Haunch => new[] { 0.0, input.HaunchLengthRight / rightGutter }
                .OrderBy(c => c)
                .Append(1.0)
                .ToArray(),
            _ => new double[1]
        };
    }

    /// <summary>
    /// This uses the same context layout as the left beam, with every interval built over this
    /// plate's gutter length rather than memberLength.
    /// </summary>
    public override SteelVerificationMemberContext GetULSContext(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing, double memberLength)
    {
        double gutterLength = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double[] fixedY = GetFixedPointsY(input, angleRad, roofing);
        double[] fixedZ = GetFixedPointsZ(input, angleRad, roofing);
        double[] lateralDown = GetFixedPointsLateralBucklingDown(input, angleRad, roofing);
        return new SteelVerificationMemberContext
        {
            BucklingY = BuildBucklingIntervals(fixedY, gutterLength),
            BucklingZ = BuildBucklingIntervals(fixedZ, gutterLength),
            BucklingTorsion = BuildBucklingIntervals(fixedY, gutterLength),
            LateralBucklingUp = BuildLateralBucklingIntervals(fixedY, gutterLength),
            LateralBucklingDown = BuildLateralBucklingIntervals(lateralDown, gutterLength),
            IsStabilisingForce = Dalrino.Contracts.StructureDesign.StabilisingForceType.Destabilising,
            LateralBucklingType = Dalrino.Contracts.StructureDesign.LateralBucklingType.Default,
            interactionInstabilityType = Dalrino.Contracts.StructureDesign.InteractionInstabilitiesType.NotConcerned
        };
    }

    public override SlsMemberContext GetSLSContext(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing, double memberLength)
    {
        double gutterLength = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double[] fixedY = GetFixedPointsY(input, angleRad, roofing);
        double[] fixedZ = GetFixedPointsZ(input, angleRad, roofing);
        return BuildBeamSlsContext(fixedY, fixedZ, gutterLength);
    }

    public List<Point> GetPurlinAssemblyPoints(ButterflyCanopyGantryInput input, double xPos, double angleRad,
        RoofingInput roofing)
    {
        var gantryPoints = GetPoints(input, xPos, angleRad, roofing);
        double rightCantilever = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double ei = roofing.Plates[1].CantileverIntegrationSystemLeft / rightCantilever, ea = 1.0;
        int n = roofing.Plates[1].NumberPurlin;
        double d = (ea - ei) / (n - 1);
        // Points run from the junction toward the tip at ei + i * d, the same fractions as the
        // purlin AssemblyChar entries.
        return Enumerable.Range(0, n)
            .Select(i => gantryPoints[0].Interpolate(gantryPoints[1], ei + i * d))
            .ToList();
    }
}
