namespace Dalrino.Core.Load;

/// <summary>
/// Net pressure coefficients of a monopitch canopy (EN 1991-1-4 Table 7.6, zones A, B, C) for
/// the pitch in degrees (sign ignored). Downward (collapsing) values hold for all φ; uplift
/// (lifting) values follow the obstruction φ of the quarter. Across the slope the windward edge
/// strip takes B, the general area A and the leeward edge C. The wind along the building takes
/// zone A of a flat canopy (F). Values are stored along the plate's upward normal (see
/// <see cref="WindCoefficientEurocode"/>): the table's downward values become negative.
/// </summary>
public sealed class WindCoefficient : IWindCoefficient
{
    static readonly double[] Pitches = [0, 5, 10, 15, 20, 25, 30];
    static readonly double[][] Max = [[0.5, 1.8, 1.1], [0.8, 2.1, 1.3], [1.2, 2.4, 1.6], [1.4, 2.7, 1.8], [1.7, 2.9, 2.1], [2.0, 3.1, 2.3], [2.2, 3.2, 2.4]];
    static readonly double[][] MinPhi0 = [[-0.6, -1.3, -1.4], [-1.1, -1.7, -1.8], [-1.5, -2.0, -2.1], [-1.8, -2.4, -2.5], [-2.2, -2.8, -2.9], [-2.6, -3.2, -3.2], [-3.0, -3.8, -3.6]];
    static readonly double[][] MinPhi1 = [[-1.5, -1.8, -2.2], [-1.6, -2.2, -2.5], [-2.1, -2.6, -2.7], [-1.6, -2.9, -3.0], [-1.6, -2.9, -3.0], [-1.5, -2.5, -2.8], [-1.5, -2.2, -2.7]];

    public WindCoefficient(WindInputQuarters quarters, double angle)
    {
        double a = Math.Abs(angle);
        var max = WindCoefficientEurocode.Interpolate(Pitches, Max, a);
        CoefficientCollaspingRight = Create(max);
        CoefficientCollaspingLeft = Create(max);
        CoefficientLiftingRight = Create(WindCoefficientEurocode.Uplift(Pitches, MinPhi0, MinPhi1, a, quarters.QuarterRight.Obstruction));
        CoefficientLiftingLeft = Create(WindCoefficientEurocode.Uplift(Pitches, MinPhi0, MinPhi1, a, quarters.QuarterLeft.Obstruction));
        double phiSide = Math.Max(quarters.QuarterSideRight.Obstruction, quarters.QuarterSideLeft.Obstruction);
        CoefficientFrictionCollapsing = new() { CoefficientF = -Max[0][0] };
        double lift = WindCoefficientEurocode.Uplift(Pitches, MinPhi0, MinPhi1, 0, phiSide)[0];
        CoefficientFrictionLifting = new() { CoefficientF = -lift };
    }

    public WindCoefficientEurocode CoefficientLiftingRight { get; }
    public WindCoefficientEurocode CoefficientCollaspingRight { get; }
    public WindCoefficientEurocode CoefficientLiftingLeft { get; }
    public WindCoefficientEurocode CoefficientCollaspingLeft { get; }
    public WindCoefficientEurocode CoefficientFrictionLifting { get; }
    public WindCoefficientEurocode CoefficientFrictionCollapsing { get; }

    static WindCoefficientEurocode Create(double[] abc) => new()
    {
        CoefficientA = -abc[0], CoefficientB = -abc[1], CoefficientC = -abc[2],
        Coefficient1 = -abc[1], Coefficient2 = -abc[0], Coefficient3 = -abc[2]
    };
}
