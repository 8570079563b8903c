using MathNet.Numerics.LinearAlgebra;

namespace Dalrino.Core;

/// <summary>
/// Line load per metre of member: forces (N/m), moments (N·m/m), bimoment B (N·m²/m) and a uniform
/// temperature change DeltaT (K, gives the free axial strain α·ΔT).
/// </summary>
public readonly record struct ForceValue(double Fx, double Fy, double Fz, double Mx, double My, double Mz, double B, double DeltaT = 0)
{
    /// <summary>
    /// The 7 components in the order of <see cref="Dalrino.MatrixCalc.RotationMatrixClass.SphericalRotation7x7"/>:
    /// Fx, Fy, Fz, Mx, B, My, Mz (the bimoment sits at index 4; rebuild with
    /// new ForceValue(v[0], v[1], v[2], v[3], v[5], v[6], v[4])).
    /// </summary>
    public Vector<double> GetVector() => Vector<double>.Build.DenseOfArray([Fx, Fy, Fz, Mx, B, My, Mz]);

    public static ForceValue operator +(ForceValue a, ForceValue b)
        => new(a.Fx + b.Fx, a.Fy + b.Fy, a.Fz + b.Fz, a.Mx + b.Mx, a.My + b.My, a.Mz + b.Mz, a.B + b.B, a.DeltaT + b.DeltaT);

    public static ForceValue operator *(double k, ForceValue a)
        => new(k * a.Fx, k * a.Fy, k * a.Fz, k * a.Mx, k * a.My, k * a.Mz, k * a.B, k * a.DeltaT);
}
