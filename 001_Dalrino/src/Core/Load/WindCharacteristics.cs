using Dalrino.Contracts.Load.Climatic;

namespace Dalrino.Core.Load;

/// <summary>
/// Peak velocity pressure qp(z) of EN 1991-1-4 (French national annex) for each wind quarter, in
/// Pa. vb = cdir·cseason·cprob·vb,0 (vb,0 from the region), qb = ½ρvb², and per quarter:
/// cr = kr·ln(z/z0), vm = cr·c0·vb, Iv = kI/(c0·ln(z/z0)), qp = (1 + 7Iv)·½ρvm², z ≥ zmin.
/// </summary>
public sealed class WindCharacteristics
{
    public const double AirDensity = 1.225;

    public WindCharacteristics(WindInputProject project, WindInputQuarters quarters)
    {
        FundamentalVelocity = project.area switch
        {
            1 => 22.0,
            2 => 24.0,
            3 => 26.0,
            4 => 28.0,
            _ => throw new ArgumentOutOfRangeException(nameof(project), project.area, "Unknown wind region")
        };
        BasicVelocity = project.directionCoefficient * project.seasonCoefficient * project.probabilityCoefficient * FundamentalVelocity;
        BasicPressure = 0.5 * AirDensity * BasicVelocity * BasicVelocity;
        Height = project.heightZ;
        WindCharRight = new Quarter(quarters.QuarterRight, project, BasicVelocity);
        WindCharLeft = new Quarter(quarters.QuarterLeft, project, BasicVelocity);
        WindCharSideRight = new Quarter(quarters.QuarterSideRight, project, BasicVelocity);
        WindCharSideLeft = new Quarter(quarters.QuarterSideLeft, project, BasicVelocity);
    }

    /// <summary>vb,0 in m/s.</summary>
    public double FundamentalVelocity { get; }
    public double BasicVelocity { get; }
    public double BasicPressure { get; }
    public double Height { get; }
    public Quarter WindCharRight { get; }
    public Quarter WindCharLeft { get; }
    public Quarter WindCharSideRight { get; }
    public Quarter WindCharSideLeft { get; }

    /// <summary>Terrain length z0 and minimum height zmin in m (NA Table 4.1; category I from EN).</summary>
    public static (double Z0, double ZMin) GetTerrain(RugosityCategory category) => category switch
    {
        RugosityCategory.Category0 => (0.005, 1),
        RugosityCategory.CategoryI => (0.01, 1),
        RugosityCategory.CategoryII => (0.05, 2),
        RugosityCategory.CategoryIIIa => (0.2, 5),
        RugosityCategory.CategoryIIIb => (0.5, 9),
        _ => (1.0, 15)
    };

    public sealed class Quarter
    {
        internal Quarter(WindInputQuarter quarter, WindInputProject project, double vb)
        {
            Input = quarter;
            (Z0, double zMin) = GetTerrain(quarter.Rugosity);
            double z = Math.Max(project.heightZ, zMin);
            double c0 = project.orographyCoefficient;
            TerrainFactor = 0.19 * Math.Pow(Z0 / 0.05, 0.07);
            RoughnessFactor = TerrainFactor * Math.Log(z / Z0);
            MeanVelocity = RoughnessFactor * c0 * vb;
            // kI of NF EN 1991-1-4/NA 4.4(1): 1 - 2e-4 (log10 z0 + 3)^6.
            double kI = 1 - 2e-4 * Math.Pow(Math.Log10(Z0) + 3, 6);
            TurbulenceIntensity = kI / (c0 * Math.Log(z / Z0));
            PeakPressure = (1 + 7 * TurbulenceIntensity) * 0.5 * AirDensity * MeanVelocity * MeanVelocity;
        }

        public WindInputQuarter Input { get; }
        public double Z0 { get; }
        public double TerrainFactor { get; }
        public double RoughnessFactor { get; }
        public double MeanVelocity { get; }
        public double TurbulenceIntensity { get; }
        public double PeakPressure { get; }
    }
}
