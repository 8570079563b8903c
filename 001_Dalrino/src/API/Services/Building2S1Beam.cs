/*
 * Builds a two-slope roof rafter, named "Nervure", as one multilinear member through three points:
 * the left end, the peak at Y=0 and the right end. Positions along it use a parameter t from 0 to
 * 1, with the peak at df = slopeL / totalSlope. Af maps a fraction of the left slope onto [0, df],
 * and At maps a fraction of the right slope onto [df, 1]. Build places the end connections, the
 * peak and the purlins as characteristics, sets the two fixed-point sets, and builds the buckling
 * and SLS contexts from them. The other base overrides throw, so Build and GetPurlinAssemblyPoints
 * are the entry points.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.API.Services;

public sealed class Building2S1Beam : GantryMemberBase<Building2S1GantryInput>
{
    /// <summary>
    /// Buckling factor K for the Y interval that is not bounded by a brace. When neither brace
    /// position is given, it applies to the whole span.
    /// </summary>
    private readonly double _kBeam;
    /// <summary>
    /// Brace positions in beam t, one per side, used only by ComputeIntervalsY; null means that
    /// side has no brace interval. They come from the constructor and are not derived from
    /// input.BraceShiftLeft or input.BraceShiftRight.
    /// </summary>
    private readonly double? _εBraceL;
    private readonly double? _εBraceR;
    /// <summary>
    /// Optional overrides for the verification context; when null, Build falls back to
    /// Destabilising, Default and the enum default.
    /// </summary>
    private readonly MemberFamily? _family;

    public Building2S1Beam(
        double kBeam, double? εBraceL, double? εBraceR, MemberFamily? family = null)
    {
        _kBeam = kBeam;
        _εBraceL = εBraceL;
        _εBraceR = εBraceR;
        _family = family;
    }

    public override GantryMemberType MemberType => Dalrino.Contracts.UI.Gantry.GantryMemberType.Beam;

    public override string GetMemberName(Building2S1GantryInput input) => "Nervure";

    public override MemberParameters Build(
        Building2S1GantryInput input, double xPos, double angleRad,
        Dalrino.Contracts.UI.RoofingInput roofing,
        MemberSectionInput sectionData)
    {
        double hJct = input.HeightAtJunction;
        // Each slope length is the plate Slope less the integration cantilever at the plate's
        // outer end; the left one runs from the peak to the left end of the member.
        double slopeL = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double slopeR = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;
        double totalSlope = slopeL + slopeR;

        // df: fractional position of the roof peak on the assembly axis (vs. [0,1])
        double df = slopeL / totalSlope;

        // Example: with slopeL 6 and slopeR 4, df is 0.6, so Af(0.5) is 0.3 and At(0.5) is 0.6 +
        // 0.5 × 0.4 = 0.8. A zero totalSlope leaves df undefined.
        double Af(double t) => t * df;
        double At(double t) => df + t * (1.0 - df);

        // Plate angles are in degrees and are converted to radians with π/180 for the end-point
        // geometry.
        double rawAngleL = 0.017453292519943295 * roofing.Plates[0].Angle;
        double rawAngleR = 0.017453292519943295 * roofing.Plates[1].Angle;

        var section = SteelSection.GetByTypeAndName(sectionData.Section.ProfileType, sectionData.Section.Name);
        var material = SteelMaterial.GetByNameAndStandard(sectionData.Material.Name, sectionData.Material.Standard);

        // The dictionary keys are t values; each end lies horizontally slope × cos(angle) from the
        // peak and slope × sin(angle) below it.
        var member = new Dalrino.Core.Member();
        var geometrydatas = new Dictionary<double, Dalrino.Core.Point>
        {
            [0] = new Dalrino.Core.Point(xPos, -slopeL * Math.Cos(rawAngleL), hJct - slopeL * Math.Sin(rawAngleL)),
            [df] = new Dalrino.Core.Point(xPos, 0, hJct),          // roof peak: Y=0 (deck centre), Z=h_jct
            [1] = new Dalrino.Core.Point(xPos, slopeR * Math.Cos(rawAngleR), hJct - slopeR * Math.Sin(rawAngleR))
        };
        Director.SetPointsDataMutlilinear(member, geometrydatas, section, material, true, true);
        Director.SetName(member, "Nervure");
        Director.AddForce(member, new OwnWeight());

        var characteristics = new List<Characteristic>();

        // Haunches in BR coords: use slope lengths (peak AT Y=0).
        double rB = 0, rE = 1;

        // Left end connection
        double? leftExtra;
        // Brace example: with slopeL 6 and BraceShiftLeft 1.5, braceEaveYL is 4.5, so t = Af(0.25)
        // = 0.15 when df is 0.6. That t is kept as an extra fixed point.
        switch (input.ConnectionTypeLeft)
        {
            case EndConnectionType.Brace:
                // Brace eave is at Y = cantileverL - BraceShiftLeft; BR t = df * (1 - braceEaveY / slopeL)
                double braceEaveYL = slopeL - input.BraceShiftLeft;
                double braceEaveTL = Af(1.0 - braceEaveYL / slopeL);
                characteristics.Add(new AssemblyChar(braceEaveTL));
                leftExtra = braceEaveTL;
                break;
            case EndConnectionType.Haunch:
                // Example: HaunchLengthLeft 1.2 on slopeL 6 gives rB = Af(0.2) = 0.12 when df is
                // 0.6; rB also limits the purlin search for lateral buckling below.
                rB = Af(input.HaunchLengthLeft / slopeL);
                characteristics.Add(new HaunchChar(rB, 0, 1, true));
                leftExtra = null;
                break;
            default: // Hinged
                leftExtra = null;
                break;
        }

        // Right end connection
        double? rightExtra;
        switch (input.ConnectionTypeRight)
        {
            case EndConnectionType.Brace:
                // Brace eave at Y = slopeR - BraceShiftRight; BR t = df + (1 - df) * braceEaveY / slopeR
                double braceEaveSR = At((slopeR - input.BraceShiftRight) / slopeR);
                characteristics.Add(new AssemblyChar(braceEaveSR));
                rightExtra = braceEaveSR;
                break;
            case EndConnectionType.Haunch:
                // The haunch is measured from the right end, so rE is At(1 - length / slopeR); a
                // length of 0.8 on slopeR 4 gives At(0.8) = 0.92.
                rE = At(1.0 - input.HaunchLengthRight / slopeR);
                characteristics.Add(new HaunchChar(rE, 1, 1, true));
                rightExtra = null;
                break;
            default:
                rightExtra = null;
                break;
        }

        // Roof peak at df
        characteristics.Add(new AssemblyChar(df));

        // Purlin positions L (left of peak: BR t from 0 to df)
        double cantileverRight = 1.0 - roofing.Plates[0].CantileverIntegrationSystemRight / slopeL;
        int numL = roofing.Plates[0].NumberPurlin;
        // Left purlins are spread evenly from the left end up to 1 -
        // CantileverIntegrationSystemRight / slopeL of the slope. Example: 4 purlins and 0.9 give
        // a split of 0.3, local 0, 0.3, 0.6 and 0.9, which is t 0, 0.18, 0.36 and 0.54 with df
        // 0.6. A NumberPurlin of 1 makes the divisor zero, so each plate needs at least two
        // purlins.
        double splitL = cantileverRight / (numL - 1);
        double[] purlinLPositions = Enumerable.Range(0, numL).Select(i => Af(i * splitL)).ToArray();
        characteristics.AddRange(purlinLPositions.Select(d => new AssemblyChar(d)));

        // Purlin positions R (right of peak: BR t from df to 1)
        double cantileverLeft = roofing.Plates[1].CantileverIntegrationSystemLeft / slopeR;
        int numR = roofing.Plates[1].NumberPurlin;
        double cantileverRightR = 1.0 - cantileverLeft;
        // Right purlins start at the offset cantileverLeft past the peak and end at t = 1.
        // Example: an offset of 0.1 with 4 purlins gives a split of 0.3 and local 0.1, 0.4, 0.7
        // and 1.0.
        double splitR = cantileverRightR / (numR - 1);
        double[] purlinRPositions = Enumerable.Range(0, numR)
            .Select(i => At(cantileverLeft + i * splitR)).ToArray();
        characteristics.AddRange(purlinRPositions.Select(d => new AssemblyChar(d)));

        Director.SetCharacteristics(member, characteristics);

        // Fixed points (BR t): member ends and brace points, then purlin positions
        double[] nLeft = (leftExtra.HasValue ? new[] { 0.0, leftExtra.Value } : new[] { 0.0 });
        double[] nRight = (rightExtra.HasValue ? new[] { rightExtra.Value, 1.0 } : new[] { 1.0 });

        // The first fixed-point set holds the member ends plus any brace t values, for example 0,
        // 0.15, 0.9 and 1. The second set holds every purlin t, deduplicated and sorted.
        double[] evalPointsL = nLeft.Concat(nRight).Distinct().OrderBy(d => d).ToArray();
        double[] evalPointsR = purlinLPositions.Concat(purlinRPositions).Distinct().OrderBy(d => d).ToArray();

        Director.SetFixedPoint(member, evalPointsL, false);
        Director.SetFixedPoint(member, evalPointsR, true);

        double[] lateralBucklingPointsUp = evalPointsL.Distinct().OrderBy(d => d).ToArray();
        // With a haunch, the interval points gain the first left purlin beyond rB and the last
        // left purlin. First throws when no left purlin lies beyond rB; the right side does the
        // same mirrored with Last, and it throws when no right purlin lies before rE.
        if (input.ConnectionTypeLeft == EndConnectionType.Haunch)
        {
            lateralBucklingPointsUp = lateralBucklingPointsUp
                .Append(purlinLPositions.First(d => d > rB))
                .Append(purlinLPositions.Last())
                .Distinct().OrderBy(d => d).ToArray();
        }
        if (input.ConnectionTypeRight == EndConnectionType.Haunch)
        {
            lateralBucklingPointsUp = lateralBucklingPointsUp
                .Append(purlinRPositions.Last(d => d < rE))
                .Append(purlinRPositions.First())
                .Distinct().OrderBy(d => d).ToArray();
        }

        double kz = _kBeam;

        // Y buckling follows the constructor's brace fractions. Z buckling, torsion and
        // LateralBucklingUp follow the purlin points. LateralBucklingDown follows the ends, braces
        // and the haunch-adjusted points.
        var context = new SteelVerificationMemberContext
        {
            BucklingY = ComputeIntervalsY(_εBraceL, _εBraceR, totalSlope, kz),
            BucklingZ = GantryBuckling.BuildIntervals(evalPointsR, totalSlope),
            BucklingTorsion = GantryBuckling.BuildIntervals(evalPointsR, totalSlope),
            LateralBucklingUp = GantryBuckling.BuildLateralIntervals(evalPointsR, totalSlope),
            LateralBucklingDown = GantryBuckling.BuildLateralIntervals(lateralBucklingPointsUp, totalSlope),
            IsStabilisingForce = _family?.StabilisingForce ?? StabilisingForceType.Destabilising,
            LateralBucklingType = _family?.LateralBuckling ?? LateralBucklingType.Default,
            interactionInstabilityType = _family?.InteractionInstabilities ?? default,
            VerificationProfileOverride = _family?.VerificationProfileOverride
        };

        // The SLS context uses both point sets and the total slope length.
        return new MemberParameters(
            member, context,
            GantryBuckling.BuildBeamSlsContext(evalPointsR, evalPointsL, totalSlope, true),
            GantryMemberType.Beam);
    }

    /// <summary>
    /// Returns the purlin assembly points for the beam at <paramref name="xPos"/>, in order:
    /// left-plate purlins (BR <c>t</c> from 0 to the peak), then right-plate purlins (BR <c>t</c> from the
    /// peak to 1).
    /// </summary>
    public List<Dalrino.Core.Point> GetPurlinAssemblyPoints(
        Building2S1GantryInput input, double xPos, double angleRad, Dalrino.Contracts.UI.RoofingInput roofing)
    {
        double slopeL = roofing.Plates[0].Slope - roofing.Plates[0].CantileverIntegrationSystemLeft;
        double slopeR = roofing.Plates[1].Slope - roofing.Plates[1].CantileverIntegrationSystemRight;

        double rawAngleL = 0.017453292519943295 * roofing.Plates[0].Angle;
        double rawAngleR = 0.017453292519943295 * roofing.Plates[1].Angle;

        double hJct = input.HeightAtJunction;

        var PA = new Dalrino.Core.Point(xPos, -slopeL * Math.Cos(rawAngleL), hJct - slopeL * Math.Sin(rawAngleL));
        var PB = new Dalrino.Core.Point(xPos, 0, hJct);    // peak
        var PE = new Dalrino.Core.Point(xPos, slopeR * Math.Cos(rawAngleR), hJct - slopeR * Math.Sin(rawAngleR));

        double cantileverRight = 1.0 - roofing.Plates[0].CantileverIntegrationSystemRight / slopeL;
        int numL = roofing.Plates[0].NumberPurlin;
        double splitL = cantileverRight / (numL - 1);

        double cantileverLeft = roofing.Plates[1].CantileverIntegrationSystemLeft / slopeR;
        int numR = roofing.Plates[1].NumberPurlin;
        double splitR = (1 - cantileverLeft) / (numR - 1);

        return Enumerable.Select(Enumerable.Range(0, numL), b => PA.Interpolate(PB, b * splitL))
            .Concat(Enumerable.Select(Enumerable.Range(0, numR), b => PB.Interpolate(PE, cantileverLeft + b * splitR)))
            .ToList();
    }

    /// <summary>
    /// This member is built whole by Build, so the per-step overrides of the base class are not
    /// supported.
    /// </summary>
    public override List<Dalrino.Core.Point> GetPoints(Building2S1GantryInput input, double xPos, double angleRad, Contracts.UI.RoofingInput roofing)
        => throw new NotSupportedException();

    public override IEnumerable<Characteristic> GetCharacteristics(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing)
        => throw new NotSupportedException();

    public override double[] GetFixedPointsY(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing)
        => throw new NotSupportedException();

    public override double[] GetFixedPointsZ(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing)
        => throw new NotSupportedException();

    public override SteelVerificationMemberContext GetULSContext(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing, double memberLength)
        => throw new NotSupportedException();

    public override SlsMemberContext GetSLSContext(Building2S1GantryInput input, double angleRad, Contracts.UI.RoofingInput roofing, double memberLength)
        => throw new NotSupportedException();

    /// <summary>
    /// Splits [0,1] at the brace fractions: intervals outside a brace get K = 1, and the inner
    /// interval gets kz. Each length is its span × totalSlope. Example: bL 0.15, bR 0.9 and
    /// totalSlope 10 give lengths 1.5, 7.5 and 1.0.
    /// </summary>
    private static List<IntervalBuckling> ComputeIntervalsY(double? bL, double? bR, double totalSlope, double kz)
    {
        if (bL is null && bR is null)
            return [new IntervalBuckling { K = kz, Start = 0, End = 1, Length = totalSlope }];
        if (bL is not null && bR is null)
            return [new IntervalBuckling { K = 1, Start = 0, End = bL.Value, Length = bL.Value * totalSlope },
                    new IntervalBuckling { K = kz, Start = bL.Value, End = 1, Length = (1 - bL.Value) * totalSlope }];
        // Only bR is set here, since both-null and left-only have already returned.
        if (bL is null)
            return [new IntervalBuckling { K = kz, Start = 0, End = bR!.Value, Length = bR.Value * totalSlope },
                    new IntervalBuckling { K = 1, Start = bR.Value, End = 1, Length = (1 - bR.Value) * totalSlope }];
        return [new IntervalBuckling { K = 1, Start = 0, End = bL.Value, Length = bL.Value * totalSlope },
                new IntervalBuckling { K = kz, Start = bL.Value, End = bR!.Value, Length = (bR.Value - bL.Value) * totalSlope },
                new IntervalBuckling { K = 1, Start = bR.Value, End = 1, Length = (1 - bR.Value) * totalSlope }];
    }
}
