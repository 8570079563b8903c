/*
 * Builds the right diagonal brace of a two-slope frame. GetPoints places its ends from the gantry
 * input and the second roofing plate, and GetCharacteristics hinges both ends. The ULS and SLS
 * methods supply verification settings with a buckling factor of 1 over the full length. Its
 * column end shares the horizontal offset used by Building2S1ColumnRight and sits at
 * HeightBraceColumnRight, which is where that column adds an assembly point when its right side is
 * braced.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>
/// Right brace of a 2-slope portal frame — brace_R.
/// Uses the right-side project parameters (BraceShiftRight, HeightBraceColumnRight).
///
/// Points:
///   Rafter end: (xPos, c*cos(θr), HeightAtJunction - c*sin(θr))
///   Column end: (xPos, B_right*cos(θr), HeightBraceColumnRight)
///   where c = B_right - BraceShiftRight, B_right = Plates[1].Slope - CantInt1
/// Both ends are hinged.
/// </summary>
public sealed class Building2S1BraceRight : GantryMemberBase<Building2S1GantryInput>
{
    /// <summary>
    /// When null, GetULSContext uses a Neutral stabilising force, Default lateral buckling, the
    /// default interaction type and no profile override.
    /// </summary>
    private readonly MemberFamily? _family;

    public Building2S1BraceRight(MemberFamily? family = null) => _family = family;

    public override GantryMemberType MemberType => GantryMemberType.BraceRight;

    public override string GetMemberName(Building2S1GantryInput input) => "brace_R";

    public override List<Point> GetPoints(
        Building2S1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        double h  = input.HeightAtJunction;
        // B is the horizontal reach along the right slope to the column line, and c pulls the
        // rafter end back toward the junction by BraceShiftRight; for example, Slope 10,
        // integration 0.5 and shift 2 give B 9.5 and c 7.5.
        double B  = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        // With angle 0.1 rad and HeightAtJunction 8, the rafter end gets y ≈ 7.46 and z ≈ 7.25, a
        // point c along the slope from (y 0, z HeightAtJunction), while the column end gets y ≈
        // 9.45.
        double c  = B - input.BraceShiftRight;

        // Rafter end
        var pr = new Point(xPos, c * Math.Cos(angleRad), h - c * Math.Sin(angleRad));
        // Column end (at brace height on the column)
        var pl = new Point(xPos, B * Math.Cos(angleRad), input.HeightBraceColumnRight);

        // The rafter end comes first, so relative position 0 in the characteristics and buckling
        // intervals refers to it and 1 refers to the column end.
        return [pr, pl];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing)
    {
        // Both ends fully hinged (brace is axial only, no bending transfer)
        return
        [
            new AssemblyChar(0.0),
            new HingeChar(new IsHinged(true, true, true, true), 0.0, Direction.Positive),
            new HingeChar(new IsHinged(true, true, true, true), 1.0, Direction.Negative),
            new AssemblyChar(1.0),
        ];
    }

    public override double[] GetFixedPointsY(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => [0.0, 1.0];
    public override double[] GetFixedPointsZ(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => [0.0, 1.0];

    public override SteelVerificationMemberContext GetULSContext(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        // One interval object is reused for both Y and Z buckling, so both axes share K 1 over the
        // whole length.
        var buckling = new IntervalBuckling { K = 1.0, Start = 0.0, End = 1.0, Length = memberLength };
        var bucklingT = new IntervalBuckling { K = 1.0, Start = 0.0, End = 1.0, Length = memberLength };
        var latBuck   = new IntervalLateralBuckling(memberLength, 1.0, 1.0, 1.0, 1.0, 0.0);
        return new SteelVerificationMemberContext
        {
            BucklingY = [buckling],
            BucklingZ = [buckling],
            BucklingTorsion = [bucklingT],
            LateralBucklingUp = [latBuck],
            LateralBucklingDown = [latBuck],
            IsStabilisingForce = _family?.StabilisingForce ?? StabilisingForceType.Neutral,
            LateralBucklingType = _family?.LateralBuckling ?? LateralBucklingType.Default,
            interactionInstabilityType = _family?.InteractionInstabilities ?? default,
            VerificationProfileOverride = _family?.VerificationProfileOverride,
        };
    }

    public override SlsMemberContext GetSLSContext(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing, double memberLength) =>
        BuildBraceSlsContext(memberLength);
}
