using MathNet.Numerics.LinearAlgebra;

namespace Dalrino.MatrixCalc;

/// <summary>Rotation matrices from the global frame to a local frame.</summary>
public static class RotationMatrixClass
{
    /// <summary>R = Rx(Theta)·Ry(Phi)·Rz(Psi) (radians), with Rx(t) = [[1,0,0],[0,cos t,−sin t],[0,sin t,cos t]].
    /// The rows of R are the local axes in global components: v_local = R·v_global.</summary>
    private static Matrix<double> SphericalRotation(Angles a)
    {
        double ct = Math.Cos(a.Theta), st = Math.Sin(a.Theta), cp = Math.Cos(a.Phi), sp = Math.Sin(a.Phi), cs = Math.Cos(a.Psi), ss = Math.Sin(a.Psi);
        var rx = Matrix<double>.Build.DenseOfArray(new[,] { { 1, 0, 0 }, { 0, ct, -st }, { 0, st, ct } });
        var ry = Matrix<double>.Build.DenseOfArray(new[,] { { cp, 0, sp }, { 0, 1, 0 }, { -sp, 0, cp } });
        var rz = Matrix<double>.Build.DenseOfArray(new[,] { { cs, -ss, 0 }, { ss, cs, 0 }, { 0, 0, 1 } });
        return rx * ry * rz;
    }

    /// <summary>
    /// The 7×7 form for the vectors of <see cref="Dalrino.Core.ForceValue.GetVector"/> (Fx, Fy, Fz, Mx, B, My, Mz):
    /// R acts on the forces (0, 1, 2) and on the moments (3, 5, 6); the bimoment (4) is unchanged.
    /// </summary>
    public static Matrix<double> SphericalRotation7x7(Angles a)
    {
        var r = SphericalRotation(a);
        var m = Matrix<double>.Build.Dense(7, 7);
        int[] f = [0, 1, 2], mo = [3, 5, 6];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++) { m[f[i], f[j]] = r[i, j]; m[mo[i], mo[j]] = r[i, j]; }
        m[4, 4] = 1;
        return m;
    }

    public static Vector<double> SwitchVectorFromGlobalToLocal(Matrix<double> r, Vector<double> v) => r * v;
}
