/*
 * Models the left beam of a butterfly canopy gantry as a straight member from the left console tip
 * to the junction at HeightAtJunction, with both ends in the plane x = xPos. Every position in the
 * characteristics and fixed-point arrays is a fraction of that member, 0 at the console tip and 1
 * at the junction. The gutter length, Plates[0].Slope minus CantileverIntegrationSystemLeft, is
 * both the geometric length and the divisor for these fractions. The ULS and SLS contexts pass the
 * fixed-point arrays to base-class interval builders, and GetPurlinAssemblyPoints maps the purlin
 * fractions onto the GetPoints segment.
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
/// Poutre gantry côté gauche d'une butterfly canopy.
/// Deux points : pointe de console côté gauche, puis jonction.
/// </summary>
public sealed class ButterflyGantryBeamLeft : GantryMemberBase<ButterflyCanopyGantryInput>
{
    public override GantryMemberType MemberType => GantryMemberType.BeamLeft;

    public override string GetMemberName(ButterflyCanopyGantryInput input) => "Gantry beam left";

    public override List<Point> GetPoints(ButterflyCanopyGantryInput input, double xPos,
        double angleRad, RoofingInput roofing)
    {
        double h = input.HeightAtJunction;
        // Only the first roof plate is read; Slope 5.5 and CantileverIntegrationSystemLeft 0.5
        // give a gutter of 5.0.
        double leftGutter = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        // The tip lies on the negative y side of the junction, offset by the gutter along
        // angleRad: a gutter of 5.0 at angleRad 0.1 puts it at y ≈ -4.975, z ≈ h - 0.499.
        Point pointConsole = new Point(xPos,
            -leftGutter * Math.Cos(angleRad),
            h - leftGutter * Math.Sin(angleRad));
        // This order fixes every fraction in the class: index 0 is the console tip, index 1 the
        // junction.
        return [pointConsole, new Point(xPos, 0.0, h)];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(ButterflyCanopyGantryInput input,
        double angleRad, RoofingInput roofing)
    {
        double leftGutter = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double leftBrace =
            roofing.Plates[0].Slope - input.BraceShiftLeft - roofing.Plates[0].CantileverIntegrationSystemLeft;

        // Purlins run from the tip (0) to ea, stopping CantileverIntegrationSystemRight short of
        // the junction; 0.5 on a gutter of 5.0 gives ea = 0.9.
        double ei = 0.0, ea = 1.0 - roofing.Plates[0].CantileverIntegrationSystemRight / leftGutter;
        int n = roofing.Plates[0].NumberPurlin;
        // With n = 4 this gives d = 0.3 and purlins at 0, 0.3, 0.6 and 0.9.
        double d = (ea - ei) / (n - 1);
        List<Characteristic> characteristics = new List<Characteristic>();

        switch (input.ConnectionTypeLeft)
        {
            case EndConnectionType.Brace:
                // The brace point is leftBrace from the junction, so its fraction from the tip
                // reduces to BraceShiftLeft / leftGutter; a shift of 1.5 on 5.0 gives 0.3.
                double pos = 1.0 - leftBrace / leftGutter;
                characteristics.Add(new AssemblyChar(pos));
                break;
            case EndConnectionType.Haunch:
                // The haunch sits HaunchLengthLeft back from the junction: 1.0 on a gutter of 5.0
                // gives 0.8.
                double haunchCenter = 1.0 - input.HaunchLengthLeft / leftGutter;
                characteristics.Add(new HaunchChar(haunchCenter, 1.0, 1.0, isRebar: true));
                break;
        }
        // The junction assembly is added for every connection type.
        characteristics.Add(new AssemblyChar(1));
        characteristics.AddRange(Enumerable.Range(0, n).Select(i => new AssemblyChar(ei + i * d)));
        return characteristics;
    }

    /// <summary>
    /// Distinct removes 1 only when it exactly equals the last purlin fraction, so the example
    /// above yields [0, 0.3, 0.6, 0.9, 1].
    /// </summary>
    public override double[] GetFixedPointsY(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double leftGutter = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;

        double ei = 0.0, ea = 1.0 - roofing.Plates[0].CantileverIntegrationSystemRight / leftGutter;
        int n = roofing.Plates[0].NumberPurlin;
        double d = (ea - ei) / (n - 1);

        return Enumerable.Range(0, n)
            .Select(i => ei + i * d).Append(1)
            .Distinct()
            .OrderBy(c => c)
            .ToArray();
    }

    /// <summary>
    /// Restraints about z come only from the end connection. Each result is the brace or haunch
    /// fraction plus the junction, or the junction alone for any other type.
    /// </summary>
    public override double[] GetFixedPointsZ(ButterflyCanopyGantryInput input, double angleRad, RoofingInput roofing)
    {
        double leftGutter = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double leftBrace =
            roofing.Plates[0].Slope - input.BraceShiftLeft - roofing.Plates[0].CantileverIntegrationSystemLeft;
        return input.ConnectionTypeLeft switch
        {
            EndConnectionType.Brace => new double[] { 1.0 - leftBrace / leftGutter, 1.0 }.OrderBy(c => c).ToArray(),
            EndConnectionType.Haunch => new double[] { 1.0 - input.HaunchLengthLeft / leftGutter, 1.0 }
                .OrderBy(c => c).ToArray(),
            _ => [1.0]
        };
    }

    /// <summary>
    /// A haunch also restrains the tip here, so the haunch example gives [0, 0.8, 1]. This array
    /// feeds only LateralBucklingDown.
    /// </summary>
    public double[] GetFixedPointsLateralBucklingDown(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing)
    {
        double leftGutter = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double leftBrace =
            roofing.Plates[0].Slope - input.BraceShiftLeft - roofing.Plates[0].CantileverIntegrationSystemLeft;
        return input.ConnectionTypeLeft switch
        {
            EndConnectionType.Brace => new double[] { 1.0 - leftBrace / leftGutter, 1.0 }.OrderBy(c => c)
                .ToArray(),
            EndConnectionType.Haunch => new double[] { 1.0 - input.HaunchLengthLeft / leftGutter, 1.0 }
                .OrderBy(c => c)
                .Prepend(0.0)
                .ToArray(),
            _ => [1.0]
        };
    }

    /// <summary>
    /// Torsion and upward lateral buckling reuse the y restraints. Every interval is built from
    /// gutterLength, and memberLength is not read.
    /// </summary>
    public override SteelVerificationMemberContext GetULSContext(ButterflyCanopyGantryInput input, double angleRad,
        RoofingInput roofing, double memberLength)
    {
        double gutterLength = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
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
        double gutterLength = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double[] fixedY = GetFixedPointsY(input, angleRad, roofing);
        double[] fixedZ = GetFixedPointsZ(input, angleRad, roofing);
        return BuildBeamSlsContext(fixedY, fixedZ, gutterLength);
    }

    public List<Point> GetPurlinAssemblyPoints(ButterflyCanopyGantryInput input, double xPos, double angleRad,
        RoofingInput roofing)
    {
        var gantryPoints = GetPoints(input, xPos, angleRad, roofing);
        double leftCantilever = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double ei = 0.0, ea = 1.0 - roofing.Plates[0].CantileverIntegrationSystemRight / leftCantilever;
        int n = roofing.Plates[0].NumberPurlin;
        double d = (ea - ei) / (n - 1);
        // Each point lies on the tip-to-junction segment at i * d, which matches the purlin
        // AssemblyChar fractions because ei is 0.
        return Enumerable.Range(0, n)
            .Select(i => gantryPoints[0].Interpolate(gantryPoints[1], i * d))
            .ToList();
    }
}
