namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Formules EN 1993-1-1 : classe (tableau 5.2), propriétés efficaces de classe 4 (EN 1993-1-5 4.4,
/// simplifiées), résistances (6.2), flambement (6.3.1), déversement (6.3.2) et coefficients
/// d'interaction des annexes A et B (6.3.3). Efforts en N, N·m ; compression NEd &gt; 0 ici.
/// </summary>
internal static class En1993
{
    public static double Epsilon(double fy) => Math.Sqrt(235e6 / fy);

    /// <summary>Classe de la section sous compression nc (&gt; 0) et moment my autour de y.</summary>
    public static int Class(SectionData s, double fy, double nc, double my)
    {
        double eps = Epsilon(fy);
        if (s.Shape == SectionShape.CHS)
        {
            double dt = s.H / s.Tw, e2 = eps * eps;
            return dt <= 50 * e2 ? 1 : dt <= 70 * e2 ? 2 : dt <= 90 * e2 ? 3 : 4;
        }
        if (s.Shape == SectionShape.Angle)
            return s.H / s.Tw <= 15 * eps && (s.B + s.H) / (2 * s.Tw) <= 11.5 * eps ? 3 : 4;
        int nw = s.Shape == SectionShape.RHS ? 2 : 1;
        double cw = WebC(s);
        double s1 = nc / s.A + Math.Abs(my) * cw / 2 / s.Iy, s2 = nc / s.A - Math.Abs(my) * cw / 2 / s.Iy;
        int web = 1;
        // α de la distribution plastique atteinte sous chargement proportionnel (N, My) : multiplicateur λ
        // jusqu'à la surface M ≤ min(Mpl, Mpl(1 - n)/(1 - a/2)) ; compression seule → α = 1.
        double a = Math.Clamp((s.A - 2 * s.B * s.Tf) / s.A, 0, 0.5), n0 = Math.Abs(nc) / (s.A * fy), m0 = Math.Abs(my) / (s.Wply * fy);
        double lambda = Math.Min(m0 > 0 ? 1 / m0 : double.PositiveInfinity, 1 / (m0 * (1 - 0.5 * a) + n0));
        double alpha = Math.Clamp(0.5 * (1 + lambda * nc / (fy * s.Tw * cw * nw)), 0, 1);
        if (s1 > 0 && alpha > 0)
        {
            double psi = s2 / s1, r = cw / s.Tw;
            double l1 = alpha > 0.5 ? 396 * eps / (13 * alpha - 1) : 36 * eps / alpha;
            double l2 = alpha > 0.5 ? 456 * eps / (13 * alpha - 1) : 41.5 * eps / alpha;
            double l3 = psi > -1 ? 42 * eps / (0.67 + 0.33 * psi) : 62 * eps * (1 - psi) * Math.Sqrt(-psi);
            web = r <= l1 ? 1 : r <= l2 ? 2 : r <= l3 ? 3 : 4;
        }
        int flange = 1;
        if (nc / s.A + Math.Abs(my) / s.Wely > 0)
        {
            double r = FlangeC(s) / s.Tf;
            flange = s.Shape == SectionShape.RHS
                ? (r <= 33 * eps ? 1 : r <= 38 * eps ? 2 : r <= 42 * eps ? 3 : 4)
                : (r <= 9 * eps ? 1 : r <= 10 * eps ? 2 : r <= 14 * eps ? 3 : 4);
        }
        return Math.Max(web, flange);
    }

    /// <summary>Largeur c de l'âme (paroi interne) au sens du tableau 5.2.</summary>
    public static double WebC(SectionData s) => s.Shape == SectionShape.RHS ? s.H - 3 * s.Tw : s.H - 2 * s.Tf - 2 * s.R;

    /// <summary>Largeur c de la semelle : paroi interne (RHS) ou console.</summary>
    public static double FlangeC(SectionData s) => s.Shape switch
    {
        SectionShape.RHS => s.B - 3 * s.Tf,
        SectionShape.I => (s.B - s.Tw - 2 * s.R) / 2,
        SectionShape.Angle => s.B,
        _ => s.B - s.Tw - s.R
    };

    /// <summary>Réduction ρ d'une paroi (EN 1993-1-5 4.4) ; kσ 4 (interne) ou 0,43 (console) en compression.</summary>
    public static double Rho(double ct, double eps, bool outstand, double psi = 1)
    {
        double ks = outstand ? 0.43 : psi >= 1 ? 4 : psi > 0 ? 8.2 / (1.05 + psi) : psi > -1 ? 7.81 - 6.29 * psi + 9.78 * psi * psi : 5.98 * (1 - psi) * (1 - psi);
        double lp = ct / (28.4 * eps * Math.Sqrt(ks));
        double rho = outstand ? (lp - 0.188) / (lp * lp) : (lp - 0.055 * (3 + psi)) / (lp * lp);
        return lp <= (outstand ? 0.748 : 0.5 + Math.Sqrt(0.085 - 0.055 * psi)) ? 1 : Math.Clamp(rho, 0, 1);
    }

    /// <summary>
    /// Aire et modules efficaces d'une section de classe 4, simplifiés : parois réduites par ρ,
    /// sans décalage de l'axe neutre (âme en flexion à ψ = -1, moitié comprimée).
    /// </summary>
    public static (double Aeff, double Weffy, double Weffz) Effective(SectionData s, double fy)
    {
        double eps = Epsilon(fy);
        if (s.Shape == SectionShape.CHS)
        {
            double f = Math.Min(1, 90 * eps * eps / (s.H / s.Tw));
            return (s.A * f, s.Wely * f, s.Welz * f);
        }
        bool outF = s.Shape != SectionShape.RHS;
        double cf = FlangeC(s), cw = WebC(s);
        double rf = Rho(cf / s.Tf, eps, outF);
        if (s.Shape == SectionShape.Angle)
            return (s.A - 2 * (1 - rf) * cf * s.Tf, s.Wely * rf, s.Welz * rf);
        double rw = Rho(cw / s.Tw, eps, false), rwb = Rho(cw / s.Tw, eps, false, -1);
        int nf = s.Shape == SectionShape.RHS ? 2 : 4, nw = s.Shape == SectionShape.RHS ? 2 : 1;
        double aeff = s.A - nf * (1 - rf) * cf * s.Tf - nw * (1 - rw) * cw * s.Tw;
        double d = (s.H - s.Tf) / 2;
        double dWy = (nf / 2 * (1 - rf) * cf * s.Tf * d * d + nw * (1 - rwb) * cw / 2 * s.Tw * Math.Pow(cw / 4, 2)) / (s.H / 2);
        return (aeff, Math.Max(0, s.Wely - dWy), s.Welz * (s.Shape == SectionShape.RHS ? Math.Max(0, s.Wely - dWy) / s.Wely : rf));
    }

    // ---- 6.3.1 flambement ----
    public static double Alpha(char curve) => curve switch { '0' => 0.13, 'a' => 0.21, 'b' => 0.34, 'c' => 0.49, _ => 0.76 };

    /// <summary>Courbes de flambement (y, z) du tableau 6.2 (profils laminés, creux finis à chaud).</summary>
    public static (char Y, char Z) FlexuralCurves(SectionData s) => s.Shape switch
    {
        SectionShape.I => s.H / s.B > 1.2 ? (s.Tf <= 0.04 ? ('a', 'b') : ('b', 'c')) : (s.Tf <= 0.1 ? ('b', 'c') : ('d', 'd')),
        SectionShape.RHS or SectionShape.CHS => ('a', 'a'),
        SectionShape.Angle => ('b', 'b'),
        _ => ('c', 'c')
    };

    /// <summary>χ (6.49) ; 1 pour λ̄ ≤ 0,2.</summary>
    public static double Chi(double lambda, double alpha, double lambda0 = 0.2, double beta = 1)
    {
        if (lambda <= lambda0) return 1;
        double phi = 0.5 * (1 + alpha * (lambda - lambda0) + beta * lambda * lambda);
        return Math.Min(1, 1 / (phi + Math.Sqrt(phi * phi - beta * lambda * lambda)));
    }

    public static double Ncr(double e, double i, double lcr) => Math.PI * Math.PI * e * i / (lcr * lcr);

    /// <summary>
    /// Effort critique de torsion (ou de flexion-torsion si le centre de cisaillement est excentré
    /// sur l'axe de symétrie y : couplage avec le flambement autour de y).
    /// </summary>
    public static double NcrTorsion(SectionData s, double e, double g, double lcr)
    {
        double i0 = (s.Iy + s.Iz) / s.A + s.Ys * s.Ys + s.Zs * s.Zs;
        double nt = (g * s.It + Math.PI * Math.PI * e * s.Iw / (lcr * lcr)) / i0;
        double y0 = Math.Abs(s.Ys) > 0 ? s.Ys : s.Zs;
        if (y0 == 0) return nt;
        double nf = Ncr(e, Math.Abs(s.Ys) > 0 ? s.Iy : s.Iz, lcr), beta = 1 - y0 * y0 / i0, q = nt / nf;
        return nf / (2 * beta) * (1 + q - Math.Sqrt((1 - q) * (1 - q) + 4 * (y0 * y0 / i0) * q));
    }

    // ---- 6.3.2 déversement ----
    /// <summary>
    /// Mcr d'une barre bi-symétrique (formule à trois facteurs, k = kw) : zg &gt; 0 pour une charge
    /// déstabilisante.
    /// </summary>
    public static double Mcr(SectionData s, double e, double g, double length, double k, double c1, double c2, double zg)
    {
        double kl = k * length, pi2 = Math.PI * Math.PI;
        return c1 * pi2 * e * s.Iz / (kl * kl)
            * (Math.Sqrt(s.Iw / s.Iz + kl * kl * g * s.It / (pi2 * e * s.Iz) + c2 * zg * c2 * zg) - c2 * zg);
    }

    /// <summary>Courbe de déversement : tableau 6.4 (cas général) ou 6.5 (profils laminés).</summary>
    public static char LtbCurve(SectionData s, bool rolled)
        => s.Shape != SectionShape.I ? 'd' : rolled ? (s.H / s.B <= 2 ? 'b' : 'c') : (s.H / s.B <= 2 ? 'a' : 'b');

    /// <summary>
    /// χLT : cas général (6.56) ou méthode des profils laminés (6.57, λ̄LT,0 = 0,4, β = 0,75) avec
    /// χLT,mod = χLT/f (6.58), kc = 1/√C1.
    /// </summary>
    public static double ChiLT(double lambdaLT, double alphaLT, bool rolled, double c1)
    {
        if (!rolled) return Chi(lambdaLT, alphaLT);
        if (lambdaLT <= 0.4) return 1;
        double chi = Math.Min(Chi(lambdaLT, alphaLT, 0.4, 0.75), 1 / (lambdaLT * lambdaLT));
        double kc = 1 / Math.Sqrt(Math.Max(c1, 1));
        double f = Math.Min(1, 1 - 0.5 * (1 - kc) * (1 - 2 * (lambdaLT - 0.8) * (lambdaLT - 0.8)));
        return Math.Min(Math.Min(1, 1 / (lambdaLT * lambdaLT)), chi / f);
    }

    // ---- 6.3.3 interaction ----
    /// <summary>
    /// Cm du tableau B.3 (charge répartie) à partir des moments d'extrémité et du moment à
    /// mi-intervalle ; 0,9 pour un mode à nœuds déplaçables.
    /// </summary>
    public static double CmB(double mA, double mB, double ms, bool sway)
    {
        if (sway) return 0.9;
        double mh = Math.Abs(mA) >= Math.Abs(mB) ? mA : mB, other = Math.Abs(mA) >= Math.Abs(mB) ? mB : mA;
        double psi = mh == 0 ? 1 : other / mh;
        if (Math.Abs(ms) <= Math.Abs(mh))
        {
            if (mh == 0) return 1;
            double a = ms / mh;
            return Math.Max(0.4, a >= 0 ? 0.2 + 0.8 * a : psi >= 0 ? 0.1 - 0.8 * a : 0.1 * (1 - psi) - 0.8 * a);
        }
        double ah = mh / ms;
        return ah >= 0 || psi >= 0 ? 0.95 + 0.05 * ah : 0.95 + 0.05 * ah * (1 + 2 * psi);
    }

    /// <summary>
    /// Cmi,0 du tableau A.2 : moment linéaire, ou charge répartie sur appuis simples quand le moment
    /// en travée l'emporte (1 + 0,03 NEd/Ncr ; 1 - 0,18 NEd/Ncr est le cas de la charge concentrée).
    /// </summary>
    public static double Cm0A(double mA, double mB, double ms, double nOverNcr)
    {
        double mh = Math.Abs(mA) >= Math.Abs(mB) ? mA : mB, other = Math.Abs(mA) >= Math.Abs(mB) ? mB : mA;
        if (Math.Abs(ms) > Math.Abs(mh) + 1e-9 * Math.Abs(ms)) return 1 + 0.03 * nOverNcr;
        double psi = mh == 0 ? 1 : other / mh;
        return 0.79 + 0.21 * psi + 0.36 * (psi - 0.33) * nOverNcr;
    }

    /// <summary>Données communes aux deux annexes (λ̄, χ, n = NEd/(χ NRk/γM1), Cm...).</summary>
    public sealed record InteractionInput(SectionData S, int Class, double E, double Fy, double GammaM1,
        double NEd, double MyEd, double MzEd, double NcrY, double NcrZ, double NcrT,
        double ChiY, double ChiZ, double ChiLT, double LambdaY, double LambdaZ, double Lambda0, double C1,
        double CmY, double CmZ, double CmLT, double Nrk, double MyRk, double MzRk);

    /// <summary>Annexe B, tableaux B.1 et B.2 (barres sensibles aux déformations de torsion).</summary>
    public static (double kyy, double kyz, double kzy, double kzz) AnnexB(InteractionInput p, bool torsionalDeformation)
    {
        bool plastic = p.Class <= 2;
        double ny = p.NEd / (p.ChiY * p.Nrk / p.GammaM1), nz = p.NEd / (p.ChiZ * p.Nrk / p.GammaM1);
        double ly = p.LambdaY, lz = p.LambdaZ;
        double kyy = plastic ? p.CmY * Math.Min(1 + (ly - 0.2) * ny, 1 + 0.8 * ny) : p.CmY * Math.Min(1 + 0.6 * ly * ny, 1 + 0.6 * ny);
        double kzz = !plastic ? p.CmZ * Math.Min(1 + 0.6 * lz * nz, 1 + 0.6 * nz)
            : p.S.Shape == SectionShape.I ? p.CmZ * Math.Min(1 + (2 * lz - 0.6) * nz, 1 + 1.4 * nz)
            : p.CmZ * Math.Min(1 + (lz - 0.2) * nz, 1 + 0.8 * nz);
        double kyz = plastic ? 0.6 * kzz : kzz;
        double kzy = plastic ? 0.6 * kyy : 0.8 * kyy;
        if (torsionalDeformation)
        {
            double c = plastic ? 0.1 : 0.05, d = p.CmLT - 0.25;
            kzy = Math.Max(1 - c * lz * nz / d, 1 - c * nz / d);
            if (plastic && lz < 0.4) kzy = Math.Min(0.6 + lz, 1 - 0.1 * lz * nz / d);
        }
        return (kyy, kyz, kzy, kzz);
    }

    /// <summary>Annexe A (méthode 1), tableaux A.1 et A.2 ; Cmy, Cmz donnés comme Cmi,0.</summary>
    public static (double kyy, double kyz, double kzy, double kzz) AnnexA(InteractionInput p)
    {
        var s = p.S;
        double n = p.NEd, ry = n / p.NcrY, rz = n / p.NcrZ, rt = n / p.NcrT;
        double muY = (1 - ry) / (1 - p.ChiY * ry), muZ = (1 - rz) / (1 - p.ChiZ * rz);
        double aLT = Math.Max(0, 1 - s.It / s.Iy);
        double cmy = p.CmY, cmz = p.CmZ, cmLT = 1;
        double lim = 0.2 * Math.Sqrt(p.C1) * Math.Pow(Math.Max(0, (1 - rz) * (1 - rt)), 0.25);
        if (p.Lambda0 > lim)
        {
            double epsY = p.MyEd / Math.Max(n, 1e-9) * (p.Class == 4 ? p.Nrk / p.Fy / (p.MyRk / p.Fy) : s.A / s.Wely);
            double t = Math.Sqrt(Math.Abs(epsY)) * aLT;
            cmy = p.CmY + (1 - p.CmY) * (aLT <= 0 ? 0 : t / (1 + t));
            cmLT = Math.Max(1, cmy * cmy * aLT / Math.Sqrt(Math.Max(1e-9, (1 - rz) * (1 - rt))));
        }
        double kyy = cmy * cmLT * muY / (1 - ry), kyz = cmz * muY / (1 - rz);
        double kzy = cmy * cmLT * muZ / (1 - ry), kzz = cmz * muZ / (1 - rz);
        if (p.Class > 2) return (kyy, kyz, kzy, kzz);
        double wy = Math.Min(s.Wply / s.Wely, 1.5), wz = Math.Min(s.Wplz / s.Welz, 1.5);
        double npl = n / (p.Nrk / p.GammaM1), lmax = Math.Max(p.LambdaY, p.LambdaZ), l0 = p.Lambda0, lz4 = Math.Pow(p.LambdaZ, 4);
        double mply = s.Wply * p.Fy / p.GammaM1, mplz = s.Wplz * p.Fy / p.GammaM1;
        double my = Math.Abs(p.MyEd), mz = Math.Abs(p.MzEd);
        double bLT = 0.5 * aLT * l0 * l0 * my / (p.ChiLT * mply) * mz / mplz;
        double cLT = 10 * aLT * l0 * l0 / (5 + lz4) * my / (cmy * p.ChiLT * mply);
        double dLT = 2 * aLT * l0 / (0.1 + lz4) * my / (cmy * p.ChiLT * mply) * mz / (cmz * mplz);
        double eLT = 1.7 * aLT * l0 / (0.1 + lz4) * my / (cmy * p.ChiLT * mply);
        double cyy = Math.Max(1 + (wy - 1) * ((2 - 1.6 / wy * cmy * cmy * lmax - 1.6 / wy * cmy * cmy * lmax * lmax) * npl - bLT), s.Wely / s.Wply);
        double cyz = Math.Max(1 + (wz - 1) * ((2 - 14 * cmz * cmz * lmax * lmax / Math.Pow(wz, 5)) * npl - cLT), 0.6 * Math.Sqrt(wz / wy) * s.Welz / s.Wplz);
        double czy = Math.Max(1 + (wy - 1) * ((2 - 14 * cmy * cmy * lmax * lmax / Math.Pow(wy, 5)) * npl - dLT), 0.6 * Math.Sqrt(wy / wz) * s.Wely / s.Wply);
        double czz = Math.Max(1 + (wz - 1) * ((2 - 1.6 / wz * cmz * cmz * lmax - 1.6 / wz * cmz * cmz * lmax * lmax) * npl - eLT), s.Welz / s.Wplz);
        return (kyy / cyy, kyz / cyz * 0.6 * Math.Sqrt(wz / wy), kzy / czy * 0.6 * Math.Sqrt(wy / wz), kzz / czz);
    }
}
