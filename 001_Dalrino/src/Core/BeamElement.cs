namespace Dalrino.Core;

/// <summary>
/// 3D Euler-Bernoulli beam element, 6 DOF per node (ux, uy, uz, rx, ry, rz; warping held), local
/// order ux1..rz1, ux2..rz2. Released end DOFs (hinges) are condensed out of the element.
/// </summary>
internal sealed class BeamElement
{
    public required FiniteElementMember Owner { get; init; }
    /// <summary>Index in the owner's AllEpsilons of the start node; structure nodes N1, N2.</summary>
    public int K1, N1, N2;
    public double EpsA, EpsB, L;
    /// <summary>Rows = local axes x, y, z in global components.</summary>
    public double[,] Lambda = new double[3, 3];
    public double EA, GJ, EIy, EIz, EAalpha, Weight;
    public bool[] Released = new bool[12];
    public bool HasRelease;
    /// <summary>Uncondensed local fixed-end load vectors (loads → nodes) per load case; entry 12 holds the
    /// thermal axial force E·A·α·ΔT (included in entries 0 and 6), so that the mean axial force can be found.</summary>
    public Dictionary<(ForceKind, int), double[]> Loads = [];
    /// <summary>First-order condensed local stiffness, and the local geometric stiffness per unit tension.</summary>
    public double[,] K0 = null!, Kg1 = null!;
    /// <summary>Global 12×12 of K0 and of the geometric stiffness per unit tension (elements without releases).</summary>
    public double[,] K0g = null!, Kg1g = null!;

    public void Build()
    {
        HasRelease = Released.Any(r => r);
        var k = LocalStiffness(0);
        K0 = k;
        K0g = ToGlobal(k);
        Kg1 = GeometricPerUnitN();
        if (!HasRelease) Kg1g = ToGlobal(Kg1);
    }

    /// <summary>Local stiffness with the geometric part for the axial force n (tension +), condensed.</summary>
    public double[,] LocalStiffness(double n, double[]? load = null)
    {
        double l = L, l2 = L * L, l3 = l2 * L;
        var k = new double[12, 12];
        void S(int i, int j, double v) { k[i, j] += v; if (i != j) k[j, i] += v; }
        S(0, 0, EA / l); S(0, 6, -EA / l); S(6, 6, EA / l);
        S(3, 3, GJ / l); S(3, 9, -GJ / l); S(9, 9, GJ / l);
        double a = EIz;
        S(1, 1, 12 * a / l3); S(1, 5, 6 * a / l2); S(1, 7, -12 * a / l3); S(1, 11, 6 * a / l2);
        S(5, 5, 4 * a / l); S(5, 7, -6 * a / l2); S(5, 11, 2 * a / l);
        S(7, 7, 12 * a / l3); S(7, 11, -6 * a / l2); S(11, 11, 4 * a / l);
        a = EIy;
        S(2, 2, 12 * a / l3); S(2, 4, -6 * a / l2); S(2, 8, -12 * a / l3); S(2, 10, -6 * a / l2);
        S(4, 4, 4 * a / l); S(4, 8, 6 * a / l2); S(4, 10, 2 * a / l);
        S(8, 8, 12 * a / l3); S(8, 10, 6 * a / l2); S(10, 10, 4 * a / l);
        if (n != 0)
        {
            var g = GeometricPerUnitN();
            for (int i = 0; i < 12; i++) for (int j = 0; j < 12; j++) k[i, j] += n * g[i, j];
        }
        if (HasRelease) Condense(k, load);
        return k;
    }

    /// <summary>Geometric stiffness for N = 1 (tension), local axes: the flexural (P-δ, P-Δ) terms. Torsional
    /// buckling, which needs the warping stiffness, is left to the member checks (EN 1993-1-1 6.3).</summary>
    public double[,] GeometricPerUnitN()
    {
        double l = L, c = 1 / L;
        var g = new double[12, 12];
        void S(int i, int j, double v) { g[i, j] += v * c; if (i != j) g[j, i] += v * c; }
        S(1, 1, 1.2); S(1, 5, l / 10); S(1, 7, -1.2); S(1, 11, l / 10);
        S(5, 5, 2 * l * l / 15); S(5, 7, -l / 10); S(5, 11, -l * l / 30);
        S(7, 7, 1.2); S(7, 11, -l / 10); S(11, 11, 2 * l * l / 15);
        S(2, 2, 1.2); S(2, 4, -l / 10); S(2, 8, -1.2); S(2, 10, -l / 10);
        S(4, 4, 2 * l * l / 15); S(4, 8, l / 10); S(4, 10, -l * l / 30);
        S(8, 8, 1.2); S(8, 10, l / 10); S(10, 10, 2 * l * l / 15);
        return g;
    }

    /// <summary>Static condensation of the released DOFs: K* = Kaa − Kar·Krr⁻¹·Kra, f* = fa − Kar·Krr⁻¹·fr;
    /// released rows and columns are left at zero.</summary>
    public void Condense(double[,] k, double[]? f)
    {
        var r = Enumerable.Range(0, 12).Where(i => Released[i]).ToArray();
        int m = r.Length;
        if (m == 0) return;
        var inv = new double[m, m];
        for (int i = 0; i < m; i++) for (int j = 0; j < m; j++) inv[i, j] = k[r[i], r[j]];
        Invert(inv);
        // X = Krr⁻¹·Kr· (m × 12)
        var x = new double[m, 12];
        for (int i = 0; i < m; i++)
            for (int j = 0; j < 12; j++)
            {
                double s = 0;
                for (int q = 0; q < m; q++) s += inv[i, q] * k[r[q], j];
                x[i, j] = s;
            }
        double[]? y = null;
        if (f != null)
        {
            y = new double[m];
            for (int i = 0; i < m; i++) { double s = 0; for (int q = 0; q < m; q++) s += inv[i, q] * f[r[q]]; y[i] = s; }
        }
        var kc = (double[,])k.Clone();
        for (int i = 0; i < 12; i++)
        {
            if (Released[i]) continue;
            for (int j = 0; j < 12; j++)
            {
                if (Released[j]) continue;
                double s = 0;
                for (int q = 0; q < m; q++) s += kc[i, r[q]] * x[q, j];
                k[i, j] -= s;
            }
            if (f != null) { double s = 0; for (int q = 0; q < m; q++) s += kc[i, r[q]] * y![q]; f[i] -= s; }
        }
        foreach (int i in r)
        {
            for (int j = 0; j < 12; j++) { k[i, j] = 0; k[j, i] = 0; }
            if (f != null) f[i] = 0;
        }
    }

    private static void Invert(double[,] a)
    {
        int n = a.GetLength(0);
        var b = new double[n, n];
        for (int i = 0; i < n; i++) b[i, i] = 1;
        for (int c = 0; c < n; c++)
        {
            int p = c;
            for (int i = c + 1; i < n; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
            if (Math.Abs(a[p, c]) < 1e-300)
                throw new InvalidOperationException("A hinge releases every stiffness of an element: the structure is a mechanism.");
            for (int j = 0; j < n; j++) { (a[c, j], a[p, j]) = (a[p, j], a[c, j]); (b[c, j], b[p, j]) = (b[p, j], b[c, j]); }
            double d = a[c, c];
            for (int j = 0; j < n; j++) { a[c, j] /= d; b[c, j] /= d; }
            for (int i = 0; i < n; i++)
            {
                if (i == c) continue;
                double f = a[i, c];
                if (f == 0) continue;
                for (int j = 0; j < n; j++) { a[i, j] -= f * a[c, j]; b[i, j] -= f * b[c, j]; }
            }
        }
        Array.Copy(b, a, b.Length);
    }

    /// <summary>Tᵀ·K·T with T = diag(Λ, Λ, Λ, Λ).</summary>
    public double[,] ToGlobal(double[,] k)
    {
        var g = new double[12, 12];
        var t = new double[3, 3];
        for (int bi = 0; bi < 4; bi++)
            for (int bj = 0; bj < 4; bj++)
            {
                // t = K_ij·Λ, then g_ij = Λᵀ·t
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        double s = 0;
                        for (int q = 0; q < 3; q++) s += k[3 * bi + i, 3 * bj + q] * Lambda[q, j];
                        t[i, j] = s;
                    }
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        double s = 0;
                        for (int q = 0; q < 3; q++) s += Lambda[q, i] * t[q, j];
                        g[3 * bi + i, 3 * bj + j] = s;
                    }
            }
        return g;
    }

    /// <summary>Global → local (12).</summary>
    public double[] ToLocal(double[] v)
    {
        var r = new double[12];
        for (int b = 0; b < 4; b++)
            for (int i = 0; i < 3; i++)
                r[3 * b + i] = Lambda[i, 0] * v[3 * b] + Lambda[i, 1] * v[3 * b + 1] + Lambda[i, 2] * v[3 * b + 2];
        return r;
    }

    /// <summary>Local → global (12).</summary>
    public double[] ToGlobalVector(double[] v)
    {
        var r = new double[12];
        for (int b = 0; b < 4; b++)
            for (int i = 0; i < 3; i++)
                r[3 * b + i] = Lambda[0, i] * v[3 * b] + Lambda[1, i] * v[3 * b + 1] + Lambda[2, i] * v[3 * b + 2];
        return r;
    }

    public double[] Gather(double[] u)
    {
        var r = new double[12];
        Array.Copy(u, 6 * N1, r, 0, 6);
        Array.Copy(u, 6 * N2, r, 6, 6);
        return r;
    }

    /// <summary>Local end forces under the axial force n (second order): (K0 + n·Kg)·u − f, condensed when released.</summary>
    public double[] EndForces(double[] uLocal, double n, double[] load)
    {
        if (HasRelease)
        {
            var f = (double[])load.Clone();
            return EndForces(LocalStiffness(n, f), uLocal, f);
        }
        var p = new double[12];
        for (int i = 0; i < 12; i++)
        {
            double s = -load[i];
            for (int j = 0; j < 12; j++) s += (K0[i, j] + n * Kg1[i, j]) * uLocal[j];
            p[i] = s;
        }
        return p;
    }

    /// <summary>Local end forces (exerted by the nodes on the element) p = K·u − f.</summary>
    public static double[] EndForces(double[,] k, double[] uLocal, double[] f)
    {
        var p = new double[12];
        for (int i = 0; i < 12; i++)
        {
            double s = -f[i];
            for (int j = 0; j < 12; j++) s += k[i, j] * uLocal[j];
            p[i] = s;
        }
        return p;
    }

    /// <summary>Mean axial force along the element (tension +): N(0) less the mean of the axial load
    /// integral, which is the start consistent axial load of the non-thermal part.</summary>
    public static double AxialForce(double[] p, double[] f) => -p[0] - (f[0] + f[12]);

    /// <summary>
    /// Consistent nodal loads (local, uncondensed) of a piecewise linear line load, integrated exactly
    /// (3-point Gauss on each linear piece) against the Hermite and linear shape functions.
    /// </summary>
    public double[] LineLoad(LinearForce force)
    {
        var f = new double[13];
        var v = force.Values;
        for (int i = 0; i + 1 < v.Count; i++)
        {
            double p0 = v[i].Position, p1 = v[i + 1].Position;
            double a = Math.Max(p0, EpsA), b = Math.Min(p1, EpsB);
            if (p1 <= p0 || b <= a) continue;
            for (int g = 0; g < 3; g++)
            {
                double eps = 0.5 * (a + b) + 0.5 * (b - a) * GaussX[g];
                double w = 0.5 * (b - a) / (EpsB - EpsA) * L * GaussW[g];
                double t = (eps - p0) / (p1 - p0);
                var q = (1 - t) * v[i].Value + t * v[i + 1].Value;
                double[] fo = [q.Fx, q.Fy, q.Fz], mo = [q.Mx, q.My, q.Mz];
                if (!force.IsLocal) { fo = Rotate(fo); mo = Rotate(mo); }
                AddPoint(f, (eps - EpsA) / (EpsB - EpsA), w, fo, mo, q.DeltaT);
            }
        }
        return f;
    }

    /// <summary>Own weight ρ·A·g along −Z.</summary>
    public double[] OwnWeightLoad()
    {
        var f = new double[13];
        var fo = Rotate([0, 0, -Weight]);
        for (int g = 0; g < 3; g++) AddPoint(f, 0.5 + 0.5 * GaussX[g], 0.5 * L * GaussW[g], fo, [0, 0, 0], 0);
        return f;
    }

    private double[] Rotate(double[] v) =>
        [Lambda[0, 0] * v[0] + Lambda[0, 1] * v[1] + Lambda[0, 2] * v[2],
         Lambda[1, 0] * v[0] + Lambda[1, 1] * v[1] + Lambda[1, 2] * v[2],
         Lambda[2, 0] * v[0] + Lambda[2, 1] * v[1] + Lambda[2, 2] * v[2]];

    private void AddPoint(double[] f, double xi, double w, double[] q, double[] m, double dT)
    {
        double l = L;
        double n1 = 1 - 3 * xi * xi + 2 * xi * xi * xi, n2 = l * (xi - 2 * xi * xi + xi * xi * xi);
        double n3 = 3 * xi * xi - 2 * xi * xi * xi, n4 = l * (-xi * xi + xi * xi * xi);
        double d1 = (-6 * xi + 6 * xi * xi) / l, d2 = 1 - 4 * xi + 3 * xi * xi, d3 = -d1, d4 = -2 * xi + 3 * xi * xi;
        f[0] += w * (1 - xi) * q[0]; f[6] += w * xi * q[0];
        f[3] += w * (1 - xi) * m[0]; f[9] += w * xi * m[0];
        // uy, rz (rz = duy/dx) under qy and mz
        f[1] += w * (n1 * q[1] + d1 * m[2]); f[5] += w * (n2 * q[1] + d2 * m[2]);
        f[7] += w * (n3 * q[1] + d3 * m[2]); f[11] += w * (n4 * q[1] + d4 * m[2]);
        // uz, ry (ry = −duz/dx) under qz and my
        f[2] += w * (n1 * q[2] - d1 * m[1]); f[4] += w * (-n2 * q[2] + d2 * m[1]);
        f[8] += w * (n3 * q[2] - d3 * m[1]); f[10] += w * (-n4 * q[2] + d4 * m[1]);
        // free thermal elongation α·ΔT held by the nodes
        double ft = EAalpha * dT * w / L;
        f[0] -= ft; f[6] += ft; f[12] += ft;
    }

    private static readonly double[] GaussX = [-Math.Sqrt(0.6), 0, Math.Sqrt(0.6)];
    private static readonly double[] GaussW = [5.0 / 9, 8.0 / 9, 5.0 / 9];
}
