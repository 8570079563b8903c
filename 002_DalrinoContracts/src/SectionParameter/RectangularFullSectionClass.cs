/*
 * Solid rectangular section defined by depth H and width B, with every sectional property
 * recomputed on each access. Clone and Interpolate build new instances through the required init
 * setters.
 */
using System;

namespace Dalrino.Contracts.SectionParameter;

public class RectangularFullSectionClass : IGeometry
{
    private readonly double _h;
    private readonly double _b;
    public required double H
    {
        get => _h;
        init => _h = value;
    }

    public required double B
    {
        get => _b;
        init => _b = value;
    }

    public string Name => $"RECT {H * 1000}x{B * 1000}"; // L X B
    public string ProfileType => "RECT";
    public string MaterialType => "RECTANGULAR_WOOD";
    public double A => B * H;
    /// <summary>
    /// Both shear areas are taken as two thirds of the full area.
    /// </summary>
    public double A_y => 2 / 3.0 * B * H;
    public double A_z => 2 / 3.0 * B * H;
    public double I_y => B * H * H * H / 12;
    public double I_z => H * B * B * B / 12;

    public double I_t
    {
        get
        {
            // Ordering the sides makes the torsion constant independent of orientation. Example: H
            // = 0.2, B = 0.1 gives 0.2·0.001·(1/3 − 0.21·0.5·(1 − 0.0625/12)) ≈ 4.58e-5.
            var longSide = Math.Max(H, B);
            var shortSide = Math.Min(H, B);
            return longSide * shortSide * shortSide * shortSide *
                   (1 / 3.0 - .21 * (shortSide / longSide) * (1 - shortSide * shortSide * shortSide * shortSide / (12 * longSide * longSide * longSide * longSide)));
        }
    }

    public double I_w => 0;

    public IGeometry Clone()
    {
        return new RectangularFullSectionClass
        {
            H = H,
            B = B,
        };
    }

    /// <summary>
    /// Blends linearly: t = 0 copies this section and t = 1 reproduces other. The value of t is not
    /// clamped, and any other geometry type yields a plain copy. Example: H going from 0.2 to 0.4
    /// at t = 0.25 gives 0.25.
    /// </summary>
    public IGeometry Interpolate(IGeometry other, double t)
    {
        if (other is RectangularFullSectionClass otherClass)
        {
            return new RectangularFullSectionClass
            {
                H = H + (otherClass.H - H) * t,
                B = B + (otherClass.B - B) * t
            };
        }
        return Clone();
    }
}
