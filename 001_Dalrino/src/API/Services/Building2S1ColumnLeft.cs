/*
 * Builds the left column of a two-slope frame as a vertical member at horizontal offset −L·cosθ,
 * running from −FootingDepthLeft below ground up to the eave height on the left slope.
 * GetCharacteristics repeats the same length calculation to place the brace assembly point, a top
 * assembly point and a base support. The ULS context applies the constructor's buckling factors,
 * and an optional MemberFamily can override base fixity and the verification options.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>
/// Left column of a 2-slope portal frame — pol.
///
/// Points:
///   Bottom: (xPos, -L*cosθ, -FootingDepthLeft)
///   Top   : (xPos, -L*cosθ, HeightAtJunction - L*sinθ)
///   where L = Plates[0].Slope - CantInt0
/// </summary>
public sealed class Building2S1ColumnLeft : GantryMemberBase<Building2S1GantryInput>
{
    /// <summary>
    /// Buckling length factors for the two axes, each applied over the whole member length in
    /// GetULSContext.
    /// </summary>
    private readonly double _kBucklingY;
    private readonly double _kBucklingZ;
    /// <summary>
    /// Fallback for base fixity when _family gives no value.
    /// </summary>
    private readonly bool _isFixedBase;
    private readonly MemberFamily? _family;

    public Building2S1ColumnLeft(double kBucklingY, double kBucklingZ, bool isFixed, MemberFamily? family = null)
    {
        _kBucklingY = kBucklingY;
        _kBucklingZ = kBucklingZ;
        _isFixedBase = isFixed;
        _family = family;
    }

    public override GantryMemberType MemberType => GantryMemberType.ColumnLeft;

    public override string GetMemberName(Building2S1GantryInput input) => "pol";

    public override List<Point> GetPoints(
        Building2S1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        double ps1   = roofing.Plates[0].Slope;
        double cI    = roofing.Plates[0].CantileverIntegrationSystemLeft;
        double L = ps1 - cI;               // actual eave length

        // Example: Slope 10, integration 0.5 and angle 0.1 rad give L 9.5 and col_x ≈ −9.45; with
        // HeightAtJunction 8, up_z ≈ 8 − 0.95 ≈ 7.05.
        double col_x = -L * Math.Cos(angleRad);
        // Upper end at eave height
        double up_z  =  input.HeightAtJunction - L * Math.Sin(angleRad);

        // Lower end at footing depth (below ground)
        return
        [
            new Point(xPos, col_x, -input.FootingDepthLeft),
            new Point(xPos, col_x, up_z),
        ];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing)
    {
        var chars = new List<Characteristic>();

        double ps1 = roofing.Plates[0].Slope;
        double cI = roofing.Plates[0].CantileverIntegrationSystemLeft;
        double L = ps1 - cI;
        // This is the full footing-to-eave length, and it must match the span between the two
        // points of GetPoints so that the fractions below land at the right heights; with the
        // numbers above and FootingDepthLeft 1, it is ≈ 8.05.
        double lengthC = input.HeightAtJunction - L * Math.Sin(angleRad) + input.FootingDepthLeft;
        
        if (input.ConnectionTypeLeft == EndConnectionType.Brace)
        {
            // Fraction of the length, measured from the bottom point, where the brace meets the
            // column; HeightBraceColumnLeft 5 gives (5 + 1) / 8.05 ≈ 0.75.
            double asembly = (input.HeightBraceColumnLeft + input.FootingDepthLeft) / lengthC;
            chars.Add(new AssemblyChar(asembly));
        }

        // The family's setting wins when it supplies one. At the base, translations are always
        // held, and rotations are released only when the base is not fixed, which gives a pinned
        // foot.
        bool fixedBase = _family?.IsFixedBase ?? _isFixedBase;
        // assembly only in the upper part, not at the end of the column where the footing is
        chars.Add(new AssemblyChar(1));
        

        // Support at base
        chars.Add(new SupportChar(0.0,
            new DegreesOfFreedom
            {
                IsTranslationXReleased = false,
                IsTranslationYReleased = false,
                IsTranslationZReleased = false,
                IsRotationXReleased = !fixedBase,
                IsRotationYReleased = !fixedBase,
                IsRotationZReleased  = !fixedBase,
            }));

        return chars;
    }

    /// <summary>
    /// new double[1] holds the single position 0.0, so only the base is listed as a fixed point in
    /// Y and Z.
    /// </summary>
    public override double[] GetFixedPointsY(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];
    public override double[] GetFixedPointsZ(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];

    /// <summary>
    /// Sets a roll of 90 degrees, converted to radians, whatever the frame angle.
    /// </summary>
    protected override void ApplyRoll(Member member, Building2S1GantryInput input, double angleRad)
    {
        Director.SetRoll(member, Calculator.ToRadians(90.0));
    }

    public override SteelVerificationMemberContext GetULSContext(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
        // Y and Z use the constructor's factors over the full length, while torsional buckling
        // keeps K 1.
        var bucklingY = new IntervalBuckling { K = _kBucklingY, Start = 0.0, End = 1.0, Length = memberLength };
        var bucklingZ = new IntervalBuckling { K = _kBucklingZ, Start = 0.0, End = 1.0, Length = memberLength };
        var bucklingT = new IntervalBuckling { K = 1.0, Start = 0.0, End = 1.0, Length = memberLength };
        var latBuck   = new IntervalLateralBuckling(memberLength, 1.0, 1.0, 1.0, 1.0, 0.0);
        return new SteelVerificationMemberContext
        {
            BucklingY = [bucklingY],
            BucklingZ = [bucklingZ],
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
        BuildColumnSlsContext(memberLength);
}
