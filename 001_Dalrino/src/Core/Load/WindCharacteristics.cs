using Dalrino.Contracts.Load.Climatic;

namespace Dalrino.Core.Load;

/// <summary>
/// Peak velocity pressure qp(z) of EN 1991-1-4 (French national annex) for each wind quarter, in
/// Pa. vb = cdir·cseason·cprob·vb,0 (vb,0 from the region) and, with the quarter's terrain:
/// kr = 0.19(z0/0.05)^0.07, cr = kr·ln(z/z0), vm = cr·c0·vb, Iv = kI/(c0·ln(z/z0)),
/// qp = (1 + 7Iv)·½ρvm² with ρ = 1.225 kg/m³ and z ≥ zmin.
/// </summary>
public sealed class WindCharacteristics
{
    private const double AirDensity = 1.225;

    public WindCharacteristics(WindInputProject project, WindInputQuarters quarters)
    {
        double vb0 = project.area switch
        {
            1 => 22.0,
            2 => 24.0,
            3 => 26.0,
            4 => 28.0,
            _ => throw new ArgumentOutOfRangeException(nameof(project), project.area, "Unknown wind region")
        };
        double vb = project.directionCoefficient * project.seasonCoefficient * project.probabilityCoefficient * vb0;
        WindCharRight = new Quarter(quarters.QuarterRight, project, vb);
        WindCharLeft = new Quarter(quarters.QuarterLeft, project, vb);
        WindCharSideRight = new Quarter(quarters.QuarterSideRight, project, vb);
        WindCharSideLeft = new Quarter(quarters.QuarterSideLeft, project, vb);
    }

    public Quarter WindCharRight { get; }
    public Quarter WindCharLeft { get; }
    public Quarter WindCharSideRight { get; }
    public Quarter WindCharSideLeft { get; }

    /// <summary>Terrain length z0 and minimum height zmin in m (NA Table 4.1; category I from EN).</summary>
    private static (double Z0, double ZMin) GetTerrain(RugosityCategory category) => category switch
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
            var (z0, zMin) = GetTerrain(quarter.Rugosity);
            double z = Math.Max(project.heightZ, zMin), c0 = project.orographyCoefficient;
            double cr = 0.19 * Math.Pow(z0 / 0.05, 0.07) * Math.Log(z / z0);
            double vm = cr * c0 * vb;
            // kI of NF EN 1991-1-4/NA 4.4(1): 1 - 2e-4 (log10 z0 + 3)^6.
            double kI = 1 - 2e-4 * Math.Pow(Math.Log10(z0) + 3, 6);
            double iv = kI / (c0 * Math.Log(z / z0));
            PeakPressure = (1 + 7 * iv) * 0.5 * AirDensity * vm * vm;
        }

        public double PeakPressure { get; }
    }
}
