/*
 * Builds the finite element member for a single-slope roof plate and, in the full constructor,
 * attaches snow, wind and permanent loads to it. Every constructor creates FeMember and meshes it
 * before any load is added. Snow gives two load cases (characteristic and accidental), each a
 * uniform downward force in global axes reduced by the cosine of the slope. Wind gives eight cases
 * in local axes: four front/tail cases with a stepped profile near one end, and four side cases
 * that add a friction component along local Y. Each case is a list of (relative position, force)
 * pairs appended to AllForces.
 */
using System;
using System.Collections.Generic;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.Utils;

namespace Dalrino.Core.Load
{
    public class LoadingPlate1Slope : LoadingPlate
    {

        public LoadingPlate1Slope(Point[] corners, PlateInput plate, RoofingInput main, double mesh, SnowCharacteristics snowChar, SnowCoefficient snowCoef, WindCharacteristics windChar, WindCoefficient windCoefficient, double frictionCoef, WindInputQuarters windQuarters, double permanentLoad)
            : base(corners, plate, main, mesh)
        {


            // The member must be created and computed before the loads, because the wind
            // front/tail loading reads FeMember.Member.Offset.
            FeMember = CreateFiniteElementMember();
            FeMember.Compute(mesh);
            AddSnowLoad(snowChar, snowCoef);
            AddWindLoad(windChar, windCoefficient, frictionCoef, windQuarters);
            AddPermanentLoad(permanentLoad);

        }

        public LoadingPlate1Slope(Point[] corners, PlateInput plate, RoofingInput main, double mesh)
            : base(corners, plate, main, mesh)
        {
            FeMember = CreateFiniteElementMember();
            FeMember.Compute(mesh);
        }

        /// <summary>
        /// The mesh size is not passed to the base here; it is used only when computing the member.
        /// </summary>
        public LoadingPlate1Slope(Point[] corners, double[] purlinPositions, double[] gantryPositions, double mesh) : base(corners, purlinPositions, gantryPositions)
        {
            FeMember = CreateFiniteElementMember();
            FeMember.Compute(mesh);
        }


        #region SNOW AND WIND LOADING

        /// <summary>
        /// Uses the absolute slope angle Phi, which Calculator.ToRadians converts before the cosine
        /// is taken.
        /// </summary>
        public override void AddSnowLoad(SnowCharacteristics snow, SnowCoefficient coef)
        {
            var snow1SlopeLoading = GetLoadingSnow1Slope(snow, coef, Math.Abs(RotationAngles.Phi));
            AllForces.AddRange(snow1SlopeLoading);
        }
        public override void AddWindLoad(WindCharacteristics wind, IWindCoefficient coef, double friction, WindInputQuarters windQuarters)
        {
            // The cast throws InvalidCastException if a different IWindCoefficient implementation
            // is passed.
            var loading = GetLoadingWind1Slope(wind, (WindCoefficient)coef, friction, windQuarters);
            AllForces.AddRange(loading);
        }

        /// <summary>
        /// Same result as the AddSnowLoad override, exposed as a non-virtual method.
        /// </summary>
        public void AddSnowLoad1Slope(SnowCharacteristics snowChar, SnowCoefficient snowCoef)
        {
            var snow1SlopeLoading = GetLoadingSnow1Slope(snowChar, snowCoef, Math.Abs(RotationAngles.Phi));
            AllForces.AddRange(snow1SlopeLoading);
        }

        public void AddWindLoad1SlopeCTICM(WindCharacteristics windChar, WindCoefficient windCoef, double coefficientFrottement, WindInputQuarters windQuarters)
        {
            var loading = GetLoadingWind1Slope(windChar, windCoef, coefficientFrottement, windQuarters);

            AllForces.AddRange(loading);
        }

        public List<List<(double, Core.Force)>> GetLoadingSnow1Slope(SnowCharacteristics snowChar, SnowCoefficient snowCoef, double angle)
        {
            var accidental = snowChar.AccidentelSnow;
            var mu1 = snowCoef.Mu1;

            // Characteristic load is the base snow plus the altitude addition, e.g. 0.45 + 0.05 =
            // 0.5.
            var characteristic = snowChar.AltitudeAddedSnow + snowChar.CharacteristicSnow;
            var exposition = snowChar.ExpositionCoefficient;

            // Continuing the example with mu1 0.8 and exposition 1: 0.5 * 0.8 * 1 = 0.4 on a flat
            // roof, and about 0.346 at 30 degrees since cos 30° ≈ 0.866.
            var loadingPser = characteristic * mu1 * exposition * Math.Cos(Calculator.ToRadians(angle));
            var loadingPn = accidental * mu1 * exposition * Math.Cos(Calculator.ToRadians(angle));

            // The load goes on the third ForceValue component with a negative sign; equal values
            // at positions 0 and 1 make it uniform along the member. Both snow forces carry the
            // integer 1, while wind forces use 1 to 8.
            var pserForce = new GlobalLinearForce(ForceKind.Snow, 1, [
                (0, new ForceValue(0, 0, - loadingPser, 0, 0, 0, 0, 0)),
                (1, new ForceValue(0, 0, - loadingPser, 0, 0, 0, 0, 0))
                ]);
            var pnForce = new GlobalLinearForce(ForceKind.SnowAccidental, 1, [
                (0, new ForceValue(0, 0,  - loadingPn, 0, 0, 0, 0, 0)),
                (1, new ForceValue(0, 0,  - loadingPn, 0, 0, 0, 0, 0))
                ]);
            // Two load cases are returned, characteristic first and accidental second; each lists
            // the same force object at both ends.
            return [
                [(0, pserForce), (1, pserForce)],
                [(0, pnForce), (1, pnForce)]
                ];

        }

        public List<List<(double, Force)>> GetLoadingWind1Slope(WindCharacteristics windChar, WindCoefficient windCoef, double coefficientFrottement, WindInputQuarters windQuarters)
        {

            var loadingWindFace1Slope = getWindFrontAndTail1Slope(windChar, windCoef);
            var loadingLatteralWind = getWindSide1Slope(windChar, windCoef, windQuarters, coefficientFrottement);

            // Front/tail cases come first (four), followed by the four side cases.
            return [.. loadingWindFace1Slope, .. loadingLatteralWind];


        }

        public List<List<(double, Force)>> getWindFrontAndTail1Slope(WindCharacteristics windChar, WindCoefficient windCoef)
        {

            List<List<(double, Core.Force)>> loadingsWind = new();
            var rightLiftingCoef = windCoef.CoefficientLiftingRight;
            var rightCollaspingCoef = windCoef.CoefficientCollaspingRight;
            var leftLiftingCoef = windCoef.CoefficientLiftingLeft;
            var leftCollaspingCoef = windCoef.CoefficientCollaspingLeft;
            // The offset widens the step at 0.9 or 0.1 into a short transition; with offset 0.02
            // the right-side points are 0, 0.88, 0.92 and 1.
            var offset = FeMember.Member.Offset;

            for (var i = 0; i < 2; i++)
            {
                // i = 0 => right, i = 1 => left
                var relPosition = i == 0 ? new double[] { 0.00, 0.9 - offset, 0.9 + offset, 1.00 } : new double[] { 0.00, 0.1 - offset, 0.1 + offset, 1.00 };
                // On the right, Coefficient3 sits at the start, Coefficient2 at 0.9 - offset and
                // Coefficient1 from 0.9 + offset to the end; the left side mirrors this, keeping
                // Coefficient1 up to 0.1 - offset, then Coefficient2 and Coefficient3 at the end.
                var cmiLifting = i == 0 ? new[] { rightLiftingCoef.Coefficient3, rightLiftingCoef.Coefficient2, rightLiftingCoef.Coefficient1, rightLiftingCoef.Coefficient1 } : new[] { leftLiftingCoef.Coefficient1, leftLiftingCoef.Coefficient1, leftLiftingCoef.Coefficient2, leftLiftingCoef.Coefficient3 };
                var cmiCollasping = i == 0 ? new[] { rightCollaspingCoef.Coefficient3, rightCollaspingCoef.Coefficient2, rightCollaspingCoef.Coefficient1, rightCollaspingCoef.Coefficient1 } : new[] { leftCollaspingCoef.Coefficient1, leftCollaspingCoef.Coefficient1, leftCollaspingCoef.Coefficient2, leftCollaspingCoef.Coefficient3 };
                var peakPressure = i == 0 ? windChar.WindCharRight.PeakPressure : windChar.WindCharLeft.PeakPressure;
                // The integer 2 * i + 1 gives 1 for the right side and 3 for the left; this force
                // takes the collapsing coefficient set, and the values are not negated, unlike the
                // snow loads.
                var WLiftingForce = new Core.LocalLinearForce(ForceKind.Wind, 2 * i + 1, [
                    (relPosition[0], new ForceValue(0, 0,  cmiCollasping[0] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[1], new ForceValue(0, 0,  cmiCollasping[1] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[2], new ForceValue(0, 0,  cmiCollasping[2] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[3], new ForceValue(0, 0,  cmiCollasping[3] * peakPressure, 0, 0, 0, 0, 0))
                ]);
                // Numbered 2 for the right side and 4 for the left, built from the lifting
                // coefficient set.
                var WCollaspingForce = new Core.LocalLinearForce(ForceKind.Wind, 2 * i + 2, [
                    (relPosition[0], new ForceValue(0, 0, cmiLifting[0] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[1], new ForceValue(0, 0, cmiLifting[1] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[2], new ForceValue(0, 0, cmiLifting[2] * peakPressure, 0, 0, 0, 0, 0)),
                    (relPosition[3], new ForceValue(0, 0, cmiLifting[3] * peakPressure, 0, 0, 0, 0, 0))
                ]);
                // Each side adds two load cases, each referencing its force at positions 0 and 1.
                var loadings = new List<List<(double, Core.Force)>>
                {
                    new List<(double, Core.Force)> { (0,WLiftingForce), (1,WLiftingForce) },
                    new List<(double, Core.Force)> { (0,WCollaspingForce), (1,WCollaspingForce) }
                };
                loadingsWind.AddRange(loadings);

            }
            return loadingsWind;

        }

        public List<List<(double, Force)>> getWindSide1Slope(WindCharacteristics windChar, WindCoefficient windCoef, WindInputQuarters windQuarters, double coefficientFriction)
        {

            List<List<(double, Core.Force)>> loadingsWind = new();

            var liftingCoef = windCoef.CoefficientFrictionLifting;
            var collaspingCoef = windCoef.CoefficientFrictionCollapsing;

            for (var i = 0; i < 2; i++)
            {
                // i = 0 => right, i = 1 => left
                var sign = i == 0 ? 1.00 : -1.00;
                var peakPressure = i == 0 ? windChar.WindCharSideRight.PeakPressure : windChar.WindCharSideLeft.PeakPressure;

                // These coefficients are the same for both sides; only the peak pressure and sign
                // change with i.
                var liftingCoefValue = liftingCoef.CoefficientF;
                var collaspingCoefValue = collaspingCoef.CoefficientF;

                // Numbers 2 * (i + 2) + 1 give 5 for the right and 7 for the left, continuing
                // after the front/tail cases. With friction 0.04, peak pressure 0.6 and
                // CoefficientF -0.5, Y is ±0.024 and Z is -0.3.
                var WFrictionLifting = new Core.LocalLinearForce(ForceKind.Wind, 2 * (i + 2) + 1, [
                    (0, new ForceValue(0, sign * coefficientFriction * peakPressure, collaspingCoefValue * peakPressure, 0, 0, 0, 0, 0)),
                    (1, new ForceValue(0, sign * coefficientFriction * peakPressure, collaspingCoefValue * peakPressure, 0, 0, 0, 0, 0))
                ]);
                // Numbered 6 for the right and 8 for the left, with the Z value taken from the
                // lifting coefficient.
                var WFrictionCollapsing = new Core.LocalLinearForce(ForceKind.Wind, 2 * (i + 2) + 2, [
                    (0, new ForceValue(0, sign * coefficientFriction * peakPressure, liftingCoefValue * peakPressure, 0, 0, 0, 0, 0)),
                    (1, new ForceValue(0, sign * coefficientFriction * peakPressure, liftingCoefValue * peakPressure, 0, 0, 0, 0, 0))
                ]);
                var loadings = new List<List<(double, Core.Force)>>
                {
                    new List<(double, Core.Force)> { (0,WFrictionLifting), (1,WFrictionLifting) },
                    new List<(double, Core.Force)> { (0,WFrictionCollapsing), (1,WFrictionCollapsing) }
                };
                loadingsWind.AddRange(loadings);

            }
            // Four side cases in total: right then left, two per side.
            return loadingsWind;
        }

        #endregion
    }
}
