namespace Dalrino.Core.Load;

/// <summary>
/// Net pressure coefficients of a duopitch canopy (EN 1991-1-4 Table 7.7, zones A to D) for the
/// plate pitch in degrees: positive when the slopes rise to a ridge, negative for a valley
/// (butterfly). Downward values hold for all φ; uplift values follow the obstruction φ of the
/// quarter. The wind along the building takes zone A of a flat canopy (Table 7.6, F). Values are
/// stored along the plate's upward normal (see <see cref="WindCoefficientEurocode"/>).
/// </summary>
public sealed class WindCoefficient2Slope : IWindCoefficient
{
    static readonly double[] Pitches = [-20, -15, -10, -5, 5, 10, 15, 20, 25, 30];
    static readonly double[][] Max = [[0.8, 1.6, 0.6, 1.7], [0.6, 1.5, 0.7, 1.4], [0.6, 1.4, 0.8, 1.1], [0.5, 1.5, 0.8, 0.8], [0.6, 1.8, 1.3, 0.4],
        [0.7, 1.8, 1.4, 0.4], [0.9, 1.9, 1.4, 0.4], [1.1, 1.9, 1.5, 0.4], [1.2, 1.9, 1.6, 0.5], [1.3, 1.9, 1.6, 0.7]];
    static readonly double[][] MinPhi0 = [[-0.9, -1.3, -1.6, -0.6], [-0.8, -1.3, -1.6, -0.6], [-0.8, -1.3, -1.5, -0.6], [-0.7, -1.3, -1.6, -0.6], [-0.6, -1.4, -1.4, -1.1],
        [-0.7, -1.5, -1.4, -1.4], [-0.9, -1.7, -1.4, -1.8], [-1.2, -1.8, -1.4, -2.0], [-1.4, -1.9, -1.4, -2.0], [-1.4, -1.9, -1.4, -2.0]];
    static readonly double[][] MinPhi1 = [[-1.5, -2.4, -2.4, -0.6], [-1.6, -2.7, -2.6, -0.6], [-1.6, -2.7, -2.6, -0.6], [-1.5, -2.4, -2.4, -0.6], [-1.3, -2.0, -1.8, -1.5],
        [-1.4, -2.0, -1.8, -1.8], [-1.5, -2.2, -1.9, -2.1], [-1.7, -2.3, -1.9, -2.1], [-1.7, -2.4, -2.1, -2.1], [-1.8, -2.5, -2.2, -2.1]];

    public WindCoefficient2Slope(WindInputQuarters quarters, double angle)
    {
        var max = WindCoefficientEurocode.Interpolate(Pitches, Max, angle);
        CoefficientCollapsingRight = Create(max);
        CoefficientCollapsingLeft = Create(max);
        CoefficientLiftingRight = Create(WindCoefficientEurocode.Uplift(Pitches, MinPhi0, MinPhi1, angle, quarters.QuarterRight.Obstruction));
        CoefficientLiftingLeft = Create(WindCoefficientEurocode.Uplift(Pitches, MinPhi0, MinPhi1, angle, quarters.QuarterLeft.Obstruction));
        var flat = new WindCoefficient(quarters, 0);
        CoefficientFrictionCollapsing = flat.CoefficientFrictionCollapsing;
        CoefficientFrictionLifting = flat.CoefficientFrictionLifting;
    }

    public WindCoefficientEurocode CoefficientLiftingRight { get; }
    public WindCoefficientEurocode CoefficientCollapsingRight { get; }
    public WindCoefficientEurocode CoefficientLiftingLeft { get; }
    public WindCoefficientEurocode CoefficientCollapsingLeft { get; }
    public WindCoefficientEurocode CoefficientFrictionLifting { get; }
    public WindCoefficientEurocode CoefficientFrictionCollapsing { get; }

    static WindCoefficientEurocode Create(double[] abcd) => new()
    {
        CoefficientA = -abcd[0], CoefficientB = -abcd[1], CoefficientC = -abcd[2], CoefficientD = -abcd[3]
    };
}
