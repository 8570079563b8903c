/*
 * Builds the load cases for one slope of a two-slope roof plate. The full constructor creates and
 * meshes the finite-element member, then appends snow, wind and permanent loads to AllForces. Each
 * load entry is a list of (position, force) pairs along the member, and each force carries a
 * load-case number. IsRightRoof mirrors the snow factors and the wind zone order between the two
 * slopes, so it must be set before any load is added.
 */
using Dalrino.Contracts.UI;
using Dalrino.Contracts.Utils;

namespace Dalrino.Core.Load;

public class LoadingPlate2Slope : LoadingPlate
{
    #region Constructors

    public LoadingPlate2Slope(
        Point[] corners,
        PlateInput plate,
        RoofingInput main,
        double mesh,
        SnowCharacteristics snowChar,
        SnowCoefficient2Slope snowCoef,
        WindCharacteristics windChar,
        WindCoefficient2Slope windCoefficient,
        double frictionCoef,
        WindInputQuarters windQuarters,
        double permanentLoad,
        bool isRightRoof
    ) : base(corners, plate, main, mesh)
    {
        // Set before the load methods run, because the snow and wind builders read IsRightRoof to
        // choose which slope's factors apply.
        IsRightRoof = isRightRoof;
        // The member must exist before AddWindLoad, since GetGlobalWindForce reads
        // FeMember.Member.Offset.
        FeMember = CreateFiniteElementMember();
        FeMember.Compute(mesh);
        AddSnowLoad(snowChar, snowCoef);
        AddWindLoad(windChar, windCoefficient, frictionCoef, windQuarters);
        AddPermanentLoad(permanentLoad);
    }

    /// <summary>
    /// Geometry-only variant: the member is built and meshed, but no entries are added to AllForces
    /// here.
    /// </summary>
    public LoadingPlate2Slope(
        Point[] corners,
        PlateInput plate,
        RoofingInput main,
        double mesh,
        bool isRightRoof
    ) : base(corners, plate, main, mesh)
    {
        IsRightRoof = isRightRoof;
        FeMember = CreateFiniteElementMember();
        FeMember.Compute(mesh);
    }

    /// <summary>
    /// Builds the plate from explicit purlin and gantry positions; mesh is not passed to the base
    /// and is used only by Compute.
    /// </summary>
    public LoadingPlate2Slope(
        Point[] corners,
        double[] purlinPositions,
        double[] gantryPositions,
        double mesh,
        bool isRightRoof
    ) : base(corners, purlinPositions, gantryPositions)
    {
        IsRightRoof = isRightRoof;
        FeMember = CreateFiniteElementMember();
        FeMember.Compute(mesh);
    }

    #endregion
    #region Methods

    public bool IsRightRoof { get; set; }

    /// <summary>
    /// Snow is projected onto the slope by the cosine of |Phi| taken in degrees. Example: altitude
    /// 0.2 plus characteristic 0.8 gives 1.0; with Mu1 0.8, exposure 1 and 60° this gives
    /// 1.0·0.8·1·0.5 = 0.4, so case 1 is −0.4 on z.
    /// </summary>
    private List<Force> GetSnowForces(SnowCharacteristics snow, SnowCoefficient2Slope coef)
    {
        double angle = Math.Abs(RotationAngles.Phi);
        double normalSnow = snow.AltitudeAddedSnow + snow.CharacteristicSnow;
        double exposition = snow.ExpositionCoefficient;
        double mu = coef.Mu1;
        double snowForce = normalSnow * mu * exposition * Math.Cos(Calculator.ToRadians(angle));
        double accidentalSnowForce = snow.AccidentelSnow * mu * exposition * Math.Cos(Calculator.ToRadians(angle));
        GlobalLinearForce forceFirst = new(ForceKind.Snow, 1, [(0, new(0, 0, -snowForce, 0, 0, 0, 0, 0)), (1, new(0, 0, -snowForce, 0, 0, 0, 0, 0))]);
        // The factors swap between slopes so that cases 2 and 3 mirror each other. With snowForce
        // 0.4, a right slope gets −0.4 in case 2 and −0.2 in case 3, and a left slope gets the
        // reverse.
        double coefMu1 = IsRightRoof ? 1 : 0.5;
        double coefMu12 = IsRightRoof ? 0.5 : 1;
        GlobalLinearForce forceSecond = new(ForceKind.Snow, 2, [(0, new(0, 0, -snowForce * coefMu1, 0, 0, 0, 0, 0)), (1, new(0, 0, -snowForce * coefMu1, 0, 0, 0, 0, 0))]);
        GlobalLinearForce forceThird = new(ForceKind.Snow, 3, [(0, new(0, 0, -snowForce * coefMu12, 0, 0, 0, 0, 0)), (1, new(0, 0, -snowForce * coefMu12, 0, 0, 0, 0, 0))]);
        // The accidental force must stay last in the returned list, because AddSnowLoad takes the
        // last element as the accidental case.
        GlobalLinearForce forceSnowAccidental = new(ForceKind.SnowAccidental, 1, [(0, new(0, 0, -accidentalSnowForce, 0, 0, 0, 0, 0)), (1, new(0, 0, -accidentalSnowForce, 0, 0, 0, 0, 0))]);
        return [forceFirst, forceSecond, forceThird, forceSnowAccidental];
    }

    /// <summary>
    /// Builds the snow cases for a roof that is not flagged as usual: uniform case 1, an unbalanced
    /// case 2 and the accidental case last. In case 2, the average of AdjacentMu3 and Mu3 is placed
    /// at position 0 on the right slope and at position 1 on the left slope, with factor 1 at the
    /// other end. Example: AdjacentMu3 1.6 and Mu3 0.8 give 1.2.
    /// </summary>
    private List<Force> GetSecondGenerlizedForceSnow(SnowCharacteristics snow, SnowCoefficient2Slope coef)
    {
        double angle = Math.Abs(RotationAngles.Phi);
        double normalSnow = snow.AltitudeAddedSnow + snow.CharacteristicSnow;
        double exposition = snow.ExpositionCoefficient;
        double mu = coef.Mu1;
        double snowForce = normalSnow * mu * exposition * Math.Cos(Calculator.ToRadians(angle));
        double accidentalSnowForce = snow.AccidentelSnow * mu * exposition * Math.Cos(Calculator.ToRadians(angle));
        GlobalLinearForce force = new(ForceKind.Snow, 1, [(0, new(0, 0, -snowForce, 0, 0, 0, 0, 0)), (1, new(0, 0, -snowForce, 0, 0, 0, 0, 0))]);
        double coefMu = IsRightRoof ? (coef.AdjacentMu3 + coef.Mu3) / 2 : 1;
        double coefMu2 = IsRightRoof ? 1 : (coef.AdjacentMu3 + coef.Mu3) / 2;
        GlobalLinearForce forceSecond = new(ForceKind.Snow, 2, [(0, new(0, 0, -snowForce * coefMu, 0, 0, 0, 0, 0)), (1, new(0, 0, -snowForce * coefMu2, 0, 0, 0, 0, 0))]);
        GlobalLinearForce forceSnowAccidental = new(ForceKind.SnowAccidental, 1, [(0, new(0, 0, -accidentalSnowForce, 0, 0, 0, 0, 0)), (1, new(0, 0, -accidentalSnowForce, 0, 0, 0, 0, 0))]);
        return [force, forceSecond, forceSnowAccidental];
    }

    public override void AddSnowLoad(SnowCharacteristics snow, SnowCoefficient coef)
    {
        // The cast throws if the caller passes any other SnowCoefficient subtype.
        var coef2 = (SnowCoefficient2Slope)coef;
        List<Force> forces = [];
        if (coef2.IsUsualRoof)
            forces = GetSnowForces(snow, coef2);
        else
            forces =  GetSecondGenerlizedForceSnow(snow, coef2);
        // Each force, including the accidental one, is wrapped as an entry spanning positions 0 to
        // 1, and the original order is kept.
        List<List<(double, Force)>> bigGeneralizedForces = [.. forces.Take(forces.Count - 1).Select(f => new List<(double, Force)>() { (0, f), (1, f) })];
        Force forceSnowAccidental = forces.Last();
        List<(double, Force)> lastGeneralised = [(0, forceSnowAccidental), (1, forceSnowAccidental)];
        bigGeneralizedForces.Add(lastGeneralised);
        AllForces.AddRange(bigGeneralizedForces);
    }

    public override void AddWindLoad(WindCharacteristics wind, IWindCoefficient windCoeff, double friction, WindInputQuarters windQuarters)
    {
        var coef = (WindCoefficient2Slope)windCoeff;
        List<List<(double, Force)>> windCharForces = GetGlobalWindForce(wind, coef, IsRightRoof);
        List<List<(double, Force)>> windFrictionForces = GetFrictionWindForce(wind, coef, windQuarters, friction);
        AllForces.AddRange(windCharForces);
        AllForces.AddRange(windFrictionForces);
    }

    /// <summary>
    /// Runs two passes, i = 0 for WindCharRight and i = 1 for WindCharLeft, and emits 12 entries
    /// per pass. Each of four forces is split into three bands: 0 to 0.1−offset and 0.9+offset to 1
    /// use coefficient B, and 0.1+offset to 0.9−offset uses the zone profile. Case numbers are
    /// 6i+1, 6i+4 and either 6i+2, 6i+5 (right slope) or 6i+3, 6i+6 (left slope). Example: left
    /// slope with i = 1 gives cases 7, 9, 10 and 12.
    /// </summary>
    private List<List<(double, Force)>> GetGlobalWindForce(WindCharacteristics wind, WindCoefficient2Slope coef, bool isRightRoof)
    {
        List<List<(double, Force)>> generalizedForces = [];
        WindCoefficientEurocode coefficientWindLiftingRight = coef.CoefficientLiftingRight;
        WindCoefficientEurocode coefficientWindCollapsingRight = coef.CoefficientCollapsingRight;
        WindCoefficientEurocode coefficientWindLiftingLeft = coef.CoefficientLiftingLeft;
        WindCoefficientEurocode coefficientWindCollapsingLeft = coef.CoefficientCollapsingLeft;
        double offset = FeMember.Member.Offset;
        for (int i = 0; i < 2; i++)
        {
            WindCoefficientEurocode coefL = i == 0 ? coefficientWindLiftingRight : coefficientWindLiftingLeft;
            WindCoefficientEurocode coefC = i == 0 ? coefficientWindCollapsingRight : coefficientWindCollapsingLeft;
            // Zone values pair up with the six positions 0, 0.2−offset, 0.2+offset, 0.8−offset,
            // 0.8+offset and 1, so each zone is constant and steps across a gap of 2·offset. The
            // right slope uses D, A, C and the left slope uses C, A, D.
            double[] listProperCoef = isRightRoof
                ? [coefC.CoefficientD, coefC.CoefficientD, coefC.CoefficientA, coefC.CoefficientA, coefC.CoefficientC, coefC.CoefficientC]
                : [coefC.CoefficientC, coefC.CoefficientC, coefC.CoefficientA, coefC.CoefficientA, coefC.CoefficientD, coefC.CoefficientD];
            double[] listProperCoef2 = isRightRoof
                ? [coefL.CoefficientD, coefL.CoefficientD, coefL.CoefficientA, coefL.CoefficientA, coefL.CoefficientC, coefL.CoefficientC]
                : [coefL.CoefficientC, coefL.CoefficientC, coefL.CoefficientA, coefL.CoefficientA, coefL.CoefficientD, coefL.CoefficientD];
            // Both slopes take their peak pressure from the wind direction of the pass, not from
            // the slope.
            double peakPressure = i == 0 ? wind.WindCharRight.PeakPressure : wind.WindCharLeft.PeakPressure;
            LocalLinearForce windForceL = new(ForceKind.Wind, (6 * i) + 1, [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, listProperCoef[i] * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce windForce = new(ForceKind.Wind, (6 * i) + 2 + (isRightRoof ? 0 : 1), [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, listProperCoef[i] * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceL2 = new(ForceKind.Wind, (6 * i) + 4, [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, listProperCoef2[i] * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceL = new(ForceKind.Wind, (6 * i) + 5 + (isRightRoof ? 0 : 1), [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, listProperCoef2[i] * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceb = new(ForceKind.Wind, (6 * i) + 1, [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, coefC.CoefficientB * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceb2 = new(ForceKind.Wind, (6 * i) + 2 + (isRightRoof ? 0 : 1), [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, coefC.CoefficientB * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceb3 = new(ForceKind.Wind, (6 * i) + 4, [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, coefL.CoefficientB * peakPressure, 0, 0, 0, 0, 0)))]);
            LocalLinearForce forceb4 = new(ForceKind.Wind, (6 * i) + 5 + (isRightRoof ? 0 : 1), [.. new List<double>{ 0, 0.2 - offset, 0.2 + offset, 0.8 - offset, 0.8 + offset, 1}.Select((e, i) => (e, new ForceValue(0, 0, coefL.CoefficientB * peakPressure, 0, 0, 0, 0, 0)))]);
            // Bands leave a 2·offset gap around 0.1 and 0.9, so the neighbouring bands do not
            // share an endpoint.
            generalizedForces.Add([(0, forceb), (0.1 - offset, forceb)]);
            generalizedForces.Add([(0.1 + offset, windForceL), (0.9 - offset, windForceL)]);
            generalizedForces.Add([(0.9 + offset, forceb), (1, forceb)]);
            generalizedForces.Add([(0, forceb2), (0.1 - offset, forceb2)]);
            generalizedForces.Add([(0.1 + offset, windForce), (0.9 - offset, windForce)]);
            generalizedForces.Add([(0.9 + offset, forceb2), (1, forceb2)]);
            generalizedForces.Add([(0, forceb3), (0.1 - offset, forceb3)]);
            generalizedForces.Add([(0.1 + offset, forceL2), (0.9 - offset, forceL2)]);
            generalizedForces.Add([(0.9 + offset, forceb3), (1, forceb3)]);
            generalizedForces.Add([(0, forceb4), (0.1 - offset, forceb4)]);
            generalizedForces.Add([(0.1 + offset, forceL), (0.9 - offset, forceL)]);
            generalizedForces.Add([(0.9 + offset, forceb4), (1, forceb4)]);
        }
        return generalizedForces;
    }
    
    /// <summary>
    /// Adds two uniform cases per side: 13 and 14 from WindCharSideRight, then 15 and 16 from
    /// WindCharSideLeft. The y component is friction·peak, with its sign flipped on the left side.
    /// The z component is CoefficientF·peak. Example: friction 0.04 and peak 0.5 give y = 0.02 in
    /// case 13 and −0.02 in case 15 when the left peak is also 0.5.
    /// </summary>
    private List<List<(double, Force)>> GetFrictionWindForce(WindCharacteristics wind, WindCoefficient2Slope coef, WindInputQuarters quarters, double friction)
    {
        List<List<(double, Force)>> generalizedForces = [];
        WindCoefficientEurocode frictionLifting = coef.CoefficientFrictionLifting;
        WindCoefficientEurocode frictionCollapsing = coef.CoefficientFrictionCollapsing;
        for (int i = 0; i < 2; i++)
        {
            // The sign makes the right-side and left-side friction act in opposite y directions.
            int coef2 = i == 0 ? 1 : -1;
            double peakPressure = i == 0 ? wind.WindCharSideRight.PeakPressure : wind.WindCharSideLeft.PeakPressure;
            LocalLinearForce forceL = new(ForceKind.Wind, (2 * i) + 13, [
                    (0, new(0, coef2 * friction * peakPressure, frictionCollapsing.CoefficientF * peakPressure, 0, 0, 0, 0, 0)),
                    (1, new(0, coef2 * friction * peakPressure, frictionCollapsing.CoefficientF * peakPressure, 0, 0, 0, 0, 0))
                ]);
            LocalLinearForce forceF = new(ForceKind.Wind, (2 * i) + 14, [
                    (0, new(0, coef2 * friction * peakPressure, frictionLifting.CoefficientF * peakPressure, 0, 0, 0, 0, 0)),
                    (1, new(0, coef2 * friction * peakPressure, frictionLifting.CoefficientF * peakPressure, 0, 0, 0, 0, 0))
                ]);
            generalizedForces.Add([(0, forceL), (1, forceL)]);
            generalizedForces.Add([(0, forceF), (1, forceF)]);
        }
        return generalizedForces;
    }

    #endregion
}
