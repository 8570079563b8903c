/*
 * Builds the right column of a two-slope frame, mirroring the left one at offset +L·cosθ, with L
 * taken from the second roofing plate and its right integration value. The column runs from
 * −FootingDepthRight up to the eave height. GetCharacteristics adds an assembly point where the
 * brace's column end lands, plus a top assembly point and a base support. The ULS context applies
 * the constructor's buckling factors, and an optional MemberFamily overrides base fixity and the
 * verification options.
 */
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.Utils;
using Dalrino.Core;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

/// <summary>
/// Right column of a 2-slope portal frame — pend.
/// Mirror of ColumnLeft on the opposite side.
///
/// Points:
///   Bottom: (xPos, +L*cosθ, -FootingDepthRight)
///   Top   : (xPos, +L*cosθ, HeightAtJunction - L*sinθ)
///   where L = Plates[1].Slope - CantInt1
/// </summary>
public sealed class Building2S1ColumnRight : GantryMemberBase<Building2S1GantryInput>
{
    /// <summary>
    /// Buckling length factors for the Y and Z axes; torsion always uses 1 in GetULSContext.
    /// </summary>
    private readonly double _kBucklingY;
    private readonly double _kBucklingZ;
    /// <summary>
    /// Fallback base fixity when _family gives no value.
    /// </summary>
    private readonly bool _isFixedBase;
    private readonly MemberFamily? _family;

    public Building2S1ColumnRight(double kBucklingY, double kBucklingZ, bool isFixed, MemberFamily? family = null)
    {
        _kBucklingY  = kBucklingY;
        _kBucklingZ = kBucklingZ;
        _isFixedBase = isFixed;
        _family = family;
    }

    public override GantryMemberType MemberType => GantryMemberType.ColumnRight;

    public override string GetMemberName(Building2S1GantryInput input) => "pend";

    public override List<Point> GetPoints(
        Building2S1GantryInput input, double xPos, double angleRad, RoofingInput roofing)
    {
        double ps2  = roofing.Plates[1].Slope;
        double cI2  = roofing.Plates[1].CantileverIntegrationSystemRight;
        double L  = ps2 - cI2;

        // The same L·cosθ is the brace's column-end offset, so the brace meets this line. Example:
        // Slope 12, integration 0.4 and angle 0.2 rad give L 11.6 and col_x ≈ 11.37; with
        // HeightAtJunction 9, up_z ≈ 9 − 2.30 ≈ 6.70.
        double col_x =  L * Math.Cos(angleRad);
        double up_z  =  input.HeightAtJunction - L * Math.Sin(angleRad);

        return
        [
            new Point(xPos, col_x, -input.FootingDepthRight),
            new Point(xPos, col_x, up_z),
        ];
    }

    public override IEnumerable<Characteristic> GetCharacteristics(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing)
    {
        var chars = new List<Characteristic>();
        double ps2  = roofing.Plates[1].Slope;
        double cI2  = roofing.Plates[1].CantileverIntegrationSystemRight;
        double L  = ps2 - cI2;
        // Must equal the distance between the two points of GetPoints, or the fraction below is
        // wrong; with the example above and FootingDepthRight 1.5, lengthC ≈ 8.20.
        double lengthC = input.HeightAtJunction - L * Math.Sin(angleRad) + input.FootingDepthRight;
        
        if (input.ConnectionTypeRight == EndConnectionType.Brace)
        {
            // Brace connection as a fraction of the length from the bottom point; only present
            // when the right side is braced.
            double asembly = (input.HeightBraceColumnRight + input.FootingDepthRight) / lengthC;
            // With the numbers above, HeightBraceColumnRight 4 gives (4 + 1.5) / 8.20 ≈ 0.67, the
            // same height the brace's column end uses.
            chars.Add(new AssemblyChar(asembly));
        }

        // A value from _family takes precedence over the constructor flag.
        bool fixedBase = _family?.IsFixedBase ?? _isFixedBase;
        // assembly only in the upper part, not at the end of the column where the footing is
        chars.Add(new AssemblyChar(1));
        

        // The support sits at the bottom point with every translation held; rotations are freed
        // only for a non-fixed base, so a false flag gives a pinned foot.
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
    /// A one-element array holds 0.0, marking only the base as a fixed point.
    /// </summary>
    public override double[] GetFixedPointsY(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];
    public override double[] GetFixedPointsZ(Building2S1GantryInput input, double angleRad, RoofingInput roofing) => new double[1];

    /// <summary>
    /// The roll is a constant 90 degrees, independent of angleRad.
    /// </summary>
    protected override void ApplyRoll(Member member, Building2S1GantryInput input, double angleRad)
    {
        Director.SetRoll(member, Calculator.ToRadians(90.0));
    }

    /// <summary>
    /// There is no interval split at the brace height, so each buckling check spans the full member
    /// length.
    /// </summary>
    public override SteelVerificationMemberContext GetULSContext(
        Building2S1GantryInput input, double angleRad, RoofingInput roofing, double memberLength)
    {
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
