/*
 * Turns finite element results for one member into Eurocode 3 checks. Compute walks each ULS or
 * accidental combination and each stored position. For each one, Verify builds a
 * SteelSectionVerificationULS holding one ratio per criterion. ComputeSLS turns displacements into
 * deflections measured within each deflection interval. The Context intervals choose which
 * buckling, lateral buckling and interaction checks apply at a position, and SLSContext gives the
 * deflection limits. Results, AllResults and Displacements fill up per combination, and the Get
 * methods only read Results, so they depend on an earlier Compute call.
 */
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.SLS;

namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Vérification EN 1993-1-1 d'une barre à partir des résultats éléments finis : ELU (6.2, 6.3),
/// ELU accidentel (γM = 1,0) et ELS (flèches par intervalle). La section et le matériau de chaque
/// position sont lus dans <see cref="FiniteElementMember.AllEpsilons"/> à chaque appel, sans
/// nouveau calcul de la structure.
/// </summary>
public sealed class SteelVerificationMember
{
    public SteelVerificationMember(MemberParameters parameters)
    {
        Member = parameters.MemberToFiniteElement;
        // Sans contexte (liernes...), seules les résistances de section sont vérifiées.
        Context = parameters.Context ?? new SteelVerificationMemberContext
        {
            LateralBucklingType = LateralBucklingType.NotConcerned,
            interactionInstabilityType = InteractionInstabilitiesType.NotConcerned
        };
        // SLSContext may stay null; Deflection then returns null for every axis, so SLS positions
        // carry no verification.
        SLSContext = parameters.SlsContext;
    }

    public string Name => Member.Name;
    public double Length => Member.GetMemberLength();
    public Member Member { get; }
    public SteelVerificationMemberContext Context { get; }
    public SlsMemberContext SLSContext { get; }
    public ResultEurocode3Format Results { get; } = new();
    /// <summary>
    /// Positions from the last Compute or ComputeSLS call; empty until one of them has run.
    /// </summary>
    public IReadOnlyList<double> AllEpsilons { get; private set; } = [];
    public ResultFormat AllResults { get; } = new();
    /// <summary>
    /// Keyed by (Total or Variable, Global or Local), then by combination, then by position.
    /// ComputeSLS recreates all four entries on each call.
    /// </summary>
    public Dictionary<(DisplacementLimitState LimitState, DisplacementFrame Frame), Dictionary<string, Dictionary<double, DisplacementValue>>> Displacements { get; } = new();

    public void ComputeULS(FiniteElementMember feMember, SteelResistanceCoefficient coef)
        => Compute(feMember, feMember.UlsCombinations, coef);

    /// <summary>
    /// The coef argument is not used here: accidental combinations always run with γM0 = γM1 = γM2
    /// = 1.
    /// </summary>
    public void ComputeULSAccidental(FiniteElementMember feMember, SteelResistanceCoefficient coef)
        => Compute(feMember, feMember.AccidentalCombinations, new SteelResistanceCoefficient { GammaM0 = 1, GammaM1 = 1, GammaM2 = 1 });

    private void Compute(FiniteElementMember fe, List<string> combinations, SteelResistanceCoefficient coef)
    {
        AllEpsilons = fe.Epsilons;
        foreach (var c in combinations)
        {
            if (!fe.InternalForces.TryGetValue(c, out var forces)) continue;
            AllResults.Forces[c] = forces;
            // Sorted positions of this combination; Interpolate binary-searches them to read end
            // and mid-interval moments.
            var eps = forces.Keys.Order().ToArray();
            var byPos = new Dictionary<double, SteelSectionVerificationULS>();
            // A position is checked only if the force map has an entry at exactly the same key. A
            // null from Verify (non-steel section or material) leaves that position out of byPos.
            foreach (var e in fe.AllEpsilons)
                if (forces.TryGetValue(e.Epsilon, out var f) && Verify(c, e, f, eps, forces, coef) is { } v)
                    byPos[e.Epsilon] = v;
            // The map of a combination is replaced, not merged. A combination without forces is
            // skipped and keeps any earlier result.
            Results.Uls[c] = byPos;
        }
    }

    /// <summary>Toutes les vérifications ELU d'une position ; null si la section ou le matériau n'est pas acier.</summary>
    private SteelSectionVerificationULS? Verify(string comb, EpsilonData e, InternalForces f, double[] eps,
        Dictionary<double, InternalForces> forces, SteelResistanceCoefficient coef)
    {
        var s = SectionData.From(e.Geometry, Context.VerificationProfileOverride);
        // Sections that are not steel, and materials that are not SteelMaterial, end the check
        // with null before any ratio is computed.
        if (s == null || e.Material is not SteelMaterial mat) return null;
        double fy = mat.F_y, E = mat.E, G = mat.G, g0 = coef.GammaM0, g1 = coef.GammaM1, pos = e.Epsilon;
        // The finite element results use N > 0 for tension, so nc is the compression as a positive
        // value, or 0 in tension. Class receives -N because it takes compression as positive.
        double nc = Math.Max(0, -f.N), absN = Math.Abs(f.N), my = Math.Abs(f.My), mz = Math.Abs(f.Mz);
        int cls = En1993.Class(s, fy, -f.N, f.My);
        var (aeff, weffy, weffz) = cls == 4 ? En1993.Effective(s, fy) : (s.A, s.Wely, s.Welz);
        // The resistance modulus follows the class: plastic for classes 1 and 2, elastic for class
        // 3, effective for class 4.
        double wy = cls <= 2 ? s.Wply : cls == 3 ? s.Wely : weffy, wz = cls <= 2 ? s.Wplz : cls == 3 ? s.Welz : weffz;
        // Aeff reduces the axial resistance only in compression; tension uses the gross area.
        // Example: A = 0.01 m² and fy = 355e6 Pa give NRk = 3.55e6 N.
        double nrk = (f.N < 0 ? aeff : s.A) * fy;
        var v = new SteelSectionVerificationULS
        {
            Combination = comb, Position = pos, Class = cls,
            NRd = nrk / g0, VyRd = s.Avy * fy / Math.Sqrt(3) / g0, VzRd = s.Avz * fy / Math.Sqrt(3) / g0,
            MyRd = wy * fy / g0, MzRd = wz * fy / g0
        };
        var r = v.Ratios;
        // 6.2.3 à 6.2.6
        r[f.N >= 0 ? UlsCriterion.Tension : UlsCriterion.Compression] = absN / v.NRd;
        r[UlsCriterion.ShearY] = Math.Abs(f.Vy) / v.VyRd;
        r[UlsCriterion.ShearZ] = Math.Abs(f.Vz) / v.VzRd;
        r[UlsCriterion.BendingY] = my / v.MyRd;
        r[UlsCriterion.BendingZ] = mz / v.MzRd;
        r[UlsCriterion.CombinedSection] = CombinedSection(s, cls, fy, g0, absN / v.NRd, f, v);

        // 6.3.1 flambement par flexion et par torsion sur l'intervalle qui contient la position
        var (cy, cz) = En1993.FlexuralCurves(s);
        // FirstOrDefault: where two intervals share a boundary (within 1e-9), the first one listed
        // wins.
        var iy = Context.BucklingY.FirstOrDefault(i => i.Contains(pos));
        var iz = Context.BucklingZ.FirstOrDefault(i => i.Contains(pos));
        var it = Context.BucklingTorsion.FirstOrDefault(i => i.Contains(pos));
        // A missing interval gives Ncr = ∞, so λ̄ = 0, χ = 1 and no buckling ratio. Example: NRk =
        // 1e6 N and Ncr = 4e6 N give λ̄ = √0.25 = 0.5.
        double ncrY = iy == null ? double.PositiveInfinity : En1993.Ncr(E, s.Iy, iy.K * iy.Length);
        double ncrZ = iz == null ? double.PositiveInfinity : En1993.Ncr(E, s.Iz, iz.K * iz.Length);
        double ncrT = it == null ? double.PositiveInfinity : En1993.NcrTorsion(s, E, G, it.K * it.Length);
        double lY = Math.Sqrt(nrk / ncrY), lZ = Math.Sqrt(nrk / ncrZ), lT = Math.Sqrt(nrk / ncrT);
        v.ChiY = En1993.Chi(lY, En1993.Alpha(cy));
        v.ChiZ = En1993.Chi(lZ, En1993.Alpha(cz));
        // Torsional buckling takes its imperfection factor from the z-axis curve.
        v.ChiT = En1993.Chi(lT, En1993.Alpha(cz));
        // Buckling ratios are stored only for compressed positions, and only for axes that have an
        // interval.
        if (nc > 0)
        {
            if (iy != null) r[UlsCriterion.FlexuralBucklingY] = nc / (v.ChiY * nrk / g1);
            if (iz != null) r[UlsCriterion.FlexuralBucklingZ] = nc / (v.ChiZ * nrk / g1);
            if (it != null) r[UlsCriterion.TorsionalBuckling] = nc / (v.ChiT * nrk / g1);
        }

        // 6.3.2 déversement : My < 0 comprime la semelle supérieure (+z), My > 0 la semelle inférieure.
        var il = (f.My < 0 ? Context.LateralBucklingUp : Context.LateralBucklingDown).FirstOrDefault(i => i.Contains(pos));
        // Lateral torsional buckling is checked only when the context asks for it, an interval in
        // the list of the compressed flange covers the position, and the section is not circular.
        bool ltb = Context.LateralBucklingType != LateralBucklingType.NotConcerned && il != null && s.Shape != SectionShape.CHS;
        double lambda0 = 0, c1 = il?.C1 ?? 1;
        if (ltb)
        {
            // zg is the load height above the shear centre: +H/2 when destabilising, -H/2 when
            // stabilising, 0 otherwise.
            double zg = Context.IsStabilisingForce switch
            {
                StabilisingForceType.Destabilising => s.H / 2,
                StabilisingForceType.Stabilising => -s.H / 2,
                _ => 0
            };
            bool rolled = Context.LateralBucklingType == LateralBucklingType.CorrectedLateralBuckling && s.Shape == SectionShape.I;
            v.Mcr = En1993.Mcr(s, E, G, il!.Length, il.K, il.C1, il.C2, zg);
            // l0 is 0.4 for the rolled-section method and 0.2 otherwise. χLT stays 1 while MEd/Mcr
            // ≤ l0², that is 0.16 or 0.04.
            double lLT = Math.Sqrt(wy * fy / v.Mcr), l0 = rolled ? 0.4 : 0.2;
            // lambda0 uses Mcr with C1 = 1, C2 = 0 and zg = 0. It feeds only λ̄0 of Annex A, not
            // the LTB ratio.
            lambda0 = Math.Sqrt(wy * fy / En1993.Mcr(s, E, G, il.Length, il.K, 1, 0, 0));
            // 6.3.2.2(4) : pas de déversement si MEd/Mcr ≤ λ̄LT,0².
            v.ChiLT = my / v.Mcr <= l0 * l0 ? 1 : En1993.ChiLT(lLT, En1993.Alpha(En1993.LtbCurve(s, rolled)), rolled, il.C1);
            // With My = 0 no LTB ratio is stored, although Mcr and ChiLT are still kept on v.
            if (my > 0) r[UlsCriterion.LateralTorsionalBuckling] = my / (v.ChiLT * wy * fy / g1);
        }

        // 6.3.3 interaction flexion composée et instabilités, annexe A ou B
        if (Context.interactionInstabilityType != InteractionInstabilitiesType.NotConcerned)
        {
            bool annexA = Context.interactionInstabilityType == InteractionInstabilitiesType.AnnexA;
            // End and mid moments are read over the buckling interval of each axis, or over the
            // whole member when there is none. Interpolate fills in between stored positions.
            var (yA, yB, yM) = Moments(eps, forces, iy, x => x.My);
            var (zA, zB, zM) = Moments(eps, forces, iz, x => x.Mz);
            // Annex A takes Cmi,0 with NEd/Ncr; a missing interval gives Ncr = ∞ and a ratio of 0.
            // Annex B treats an interval with K ≥ 2 as sway (Cm = 0.9), and a null interval counts
            // as non-sway.
            double cmy = annexA ? En1993.Cm0A(yA, yB, yM, nc / ncrY) : En1993.CmB(yA, yB, yM, iy?.K >= 2);
            double cmz = annexA ? En1993.Cm0A(zA, zB, zM, nc / ncrZ) : En1993.CmB(zA, zB, zM, iz?.K >= 2);
            double cmLT = 1;
            if (!annexA && il != null)
            {
                // CmLT uses My over the lateral buckling interval, wrapped in an IntervalBuckling
                // only to pass its bounds.
                var (a, b, m) = Moments(eps, forces, new IntervalBuckling { Start = il.Start, End = il.End }, x => x.My);
                cmLT = En1993.CmB(a, b, m, false);
            }
            var p = new En1993.InteractionInput(s, cls, E, fy, g1, nc, f.My, f.Mz, ncrY, ncrZ, ncrT, v.ChiY, v.ChiZ, v.ChiLT,
                lY, lZ, lambda0, c1, cmy, cmz, cmLT, nrk, wy * fy, wz * fy);
            // Au-delà de l'effort critique la barre ne passe pas au flambement : k = 1 par défaut.
            v.K = nc >= 0.99 * Math.Min(ncrY, Math.Min(ncrZ, ncrT)) ? (1, 1, 1, 1)
                : annexA ? En1993.AnnexA(p)
                : En1993.AnnexB(p, ltb && s.Shape is SectionShape.I or SectionShape.Other or SectionShape.Angle);
            // mbY includes χLT, which is 1 when LTB is not checked; mbZ has no reduction. The
            // first term of each sum is that axis's flexural buckling ratio, which is 0 in tension
            // (nc = 0).
            double mbY = v.ChiLT * wy * fy / g1, mbZ = wz * fy / g1;
            r[UlsCriterion.InteractionY] = nc / (v.ChiY * nrk / g1) + v.K.kyy * my / mbY + v.K.kyz * mz / mbZ;
            r[UlsCriterion.InteractionZ] = nc / (v.ChiZ * nrk / g1) + v.K.kzy * my / mbY + v.K.kzz * mz / mbZ;
        }
        return v;
    }

    /// <summary>
    /// 6.2.8 (réduction (1 - ρ) de fy sur l'aire de cisaillement) puis 6.2.9 : critère (6.41) pour
    /// les sections de classe 1 ou 2 en I, RHS ou CHS, sinon somme linéaire (6.2.1(7)).
    /// </summary>
    private static double CombinedSection(SectionData s, int cls, double fy, double g0, double n, InternalForces f, SteelSectionVerificationULS v)
    {
        // ρ = (2VEd/VRd - 1)² once VEd is above half of VRd, else 0. Example: VEd = 0.75·VRd gives
        // (1.5 - 1)² = 0.25.
        static double Rho(double ved, double vrd) => ved > 0.5 * vrd ? Math.Pow(2 * ved / vrd - 1, 2) : 0;
        double rz = Rho(Math.Abs(f.Vz), v.VzRd), ry = Rho(Math.Abs(f.Vy), v.VyRd);
        bool plastic = cls <= 2 && s.Shape is SectionShape.I or SectionShape.RHS or SectionShape.CHS;
        double my = Math.Abs(f.My), mz = Math.Abs(f.Mz);
        double myV, mzV;
        if (plastic && s.Shape != SectionShape.CHS)
        {
            int nw = s.Shape == SectionShape.RHS ? 2 : 1;
            double hw = s.H - 2 * s.Tf;
            // Plastic bending about y loses ρ times (hw·tw)²/(4tw) for each web, and the result is
            // clamped to [0, MyRd]. mzV does the same with both flanges and the ρ from Vy.
            myV = Math.Clamp((s.Wply - rz * nw * Math.Pow(hw * s.Tw, 2) / (4 * s.Tw)) * fy / g0, 0, v.MyRd);
            mzV = Math.Clamp((s.Wplz - ry * 2 * Math.Pow(s.B * s.Tf, 2) / (4 * s.Tf)) * fy / g0, 0, v.MzRd);
        }
        else { myV = (1 - rz) * v.MyRd; mzV = (1 - ry) * v.MzRd; }
        // Non-plastic cases, n ≥ 1 (where 1 - n would reach 0 or go negative), and a bending
        // capacity fully used up by shear all return the linear sum instead of the (6.41) power
        // form.
        if (!plastic || n >= 1 || myV <= 0 || mzV <= 0)
            return n + my / myV + mz / mzV;
        double mny, mnz, alpha, beta;
        switch (s.Shape)
        {
            case SectionShape.I:
                // a is the web's share of the area, capped at 0.5. MN,z stays equal to MzV until n
                // exceeds a.
                double a = Math.Min((s.A - 2 * s.B * s.Tf) / s.A, 0.5);
                mny = Math.Min(myV, myV * (1 - n) / (1 - 0.5 * a));
                mnz = n <= a ? mzV : mzV * (1 - Math.Pow((n - a) / (1 - a), 2));
                alpha = 2; beta = Math.Max(1, 5 * n);
                break;
            case SectionShape.RHS:
                double aw = Math.Min((s.A - 2 * s.B * s.Tf) / s.A, 0.5), af = Math.Min((s.A - 2 * s.H * s.Tw) / s.A, 0.5);
                mny = Math.Min(myV, myV * (1 - n) / (1 - 0.5 * aw));
                mnz = Math.Min(mzV, mzV * (1 - n) / (1 - 0.5 * af));
                // Both exponents are 1.66/(1 - 1.13n²), capped at 6. Example: n = 0.5 gives
                // 1.66/0.7175 ≈ 2.31.
                alpha = beta = Math.Min(6, 1.66 / (1 - 1.13 * n * n));
                break;
            default:
                // Circular sections: both moments are reduced by (1 - n^1.7), with exponent 2.
                mny = myV * (1 - Math.Pow(n, 1.7)); mnz = mzV * (1 - Math.Pow(n, 1.7));
                alpha = beta = 2;
                break;
        }
        return Math.Pow(my / mny, alpha) + Math.Pow(mz / mnz, beta);
    }

    /// <summary>Moments aux extrémités et au milieu de l'intervalle (toute la barre sans intervalle).</summary>
    private static (double A, double B, double Mid) Moments(double[] eps, Dictionary<double, InternalForces> forces, IntervalBuckling? i, Func<InternalForces, double> sel)
    {
        // Without an interval the whole member is used, positions 0 to 1; Mid is read at (a +
        // b)/2.
        double a = i?.Start ?? 0, b = i?.End ?? 1;
        return (Interpolate(eps, forces, a, sel), Interpolate(eps, forces, b, sel), Interpolate(eps, forces, (a + b) / 2, sel));
    }

    private static double Interpolate<T>(double[] eps, Dictionary<double, T> values, double x, Func<T, double> sel)
    {
        if (eps.Length == 0) return 0;
        // An exact match returns the stored value. Otherwise ~k is the insertion index, and x
        // outside the range is held at the first or last value. Example: 0 at 0 and 20 at 0.5 give
        // 10 at x = 0.25.
        int k = Array.BinarySearch(eps, x);
        if (k >= 0) return sel(values[eps[k]]);
        k = ~k;
        if (k == 0) return sel(values[eps[0]]);
        if (k == eps.Length) return sel(values[eps[^1]]);
        double x0 = eps[k - 1], x1 = eps[k], y0 = sel(values[x0]), y1 = sel(values[x1]);
        return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
    }

    /// <summary>
    /// Flèches ELS : déplacements des combinaisons caractéristiques (Total), et leur part variable
    /// (Variable : moins la combinaison des seules charges permanentes, la première combinaison ELS).
    /// Y et Z vérifient la flèche totale (sans les charges permanentes si HasWeight est faux), Y3 et
    /// Z3 la part variable w3. La flèche d'un intervalle est celle de la barre elle-même : par rapport à
    /// la corde entre ses extrémités, ou, pour une console, par rapport à la position et à la tangente
    /// de l'extrémité maintenue (le mouvement d'ensemble des appuis est exclu).
    /// </summary>
    public void ComputeSLS(FiniteElementMember feMember)
    {
        AllEpsilons = feMember.Epsilons;
        // Combinations without displacements are dropped before the first one is taken as
        // permanent, so the order of SlsCombinations decides which set is subtracted.
        var combos = feMember.SlsCombinations.Where(feMember.Displacements.ContainsKey).ToList();
        var permanent = combos.Count > 0 ? feMember.Displacements[combos[0]] : null;
        // Pentes dUy/dx = Rz et dUz/dx = -Ry (repère local direct).
        static DisplacementValue Slope(MemberDisplacement m) => new(0, m.Rz, -m.Ry);
        // All four entries are recreated here, which discards the SLS displacements of any earlier
        // call.
        foreach (var key in new[] { (DisplacementLimitState.Total, DisplacementFrame.Global), (DisplacementLimitState.Total, DisplacementFrame.Local),
                                    (DisplacementLimitState.Variable, DisplacementFrame.Global), (DisplacementLimitState.Variable, DisplacementFrame.Local) })
            Displacements[key] = new();
        foreach (var c in combos)
        {
            var d = feMember.Displacements[c];
            AllResults.Displacements[c] = d;
            var eps = d.Keys.Order().ToArray();
            foreach (var frame in new[] { DisplacementFrame.Global, DisplacementFrame.Local })
            {
                Func<MemberDisplacement, DisplacementValue> get = frame == DisplacementFrame.Global
                    ? x => new(x.GlobalUx, x.GlobalUy, x.GlobalUz) : x => new(x.Ux, x.Uy, x.Uz);
                Displacements[(DisplacementLimitState.Total, frame)][c] = eps.ToDictionary(x => x, x => get(d[x]));
                // Variable is each position minus the permanent combination at that same position,
                // in both frames.
                Displacements[(DisplacementLimitState.Variable, frame)][c] = eps.ToDictionary(x => x,
                    x => get(d[x]) - (permanent != null && permanent.TryGetValue(x, out var g) ? get(g) : default));
            }
            var total = Displacements[(DisplacementLimitState.Total, DisplacementFrame.Local)][c];
            var variable = Displacements[(DisplacementLimitState.Variable, DisplacementFrame.Local)][c];
            var slope = eps.ToDictionary(x => x, x => Slope(d[x]));
            // Slopes are split the same way, so cantilever references built from them match the
            // displacement set in use.
            var slopeVariable = eps.ToDictionary(x => x, x => slope[x] - (permanent != null && permanent.TryGetValue(x, out var g) ? Slope(g) : default));
            double length = feMember.Length;
            var byPos = new Dictionary<double, SlsAllVerifications>();
            foreach (var x in eps)
            {
                // A missing axis counts as HasWeight true. false switches that axis to the
                // variable displacements and slopes.
                bool wy = SLSContext?.Y?.HasWeight != false, wz = SLSContext?.Z?.HasWeight != false;
                byPos[x] = new SlsAllVerifications
                {
                    Y = Deflection(SLSContext?.Y, eps, wy ? total : variable, wy ? slope : slopeVariable, x, length, u => u.Y),
                    Z = Deflection(SLSContext?.Z, eps, wz ? total : variable, wz ? slope : slopeVariable, x, length, u => u.Z),
                    Y3 = Deflection(SLSContext?.Y3, eps, variable, slopeVariable, x, length, u => u.Y),
                    Z3 = Deflection(SLSContext?.Z3, eps, variable, slopeVariable, x, length, u => u.Z)
                };
            }
            Results.Sls[c] = byPos;
        }
    }

    private static SlsAxisVerification? Deflection(SlsAxisContext? axis, double[] eps, Dictionary<double, DisplacementValue> u,
        Dictionary<double, DisplacementValue> slope, double x, double length, Func<DisplacementValue, double> sel)
    {
        var i = axis?.Intervals.FirstOrDefault(k => k.Contains(x));
        if (axis == null || i == null || i.Length <= 0) return null;
        double ua = Interpolate(eps, u, i.Start, sel), ub = Interpolate(eps, u, i.End, sel), ux = Interpolate(eps, u, x, sel);
        // For a cantilever, the reference is the held end plus its tangent; the slope is per metre
        // and positions are fractions, hence × length. Otherwise the reference is the chord.
        // Example: ua = 0, ub = 10 mm, x midway: chord 5 mm, so ux = 20 mm gives 15 mm.
        double reference = i.IsCantileverBehaviour && i.IsStartFixed && !i.IsEndFixed ? ua + Interpolate(eps, slope, i.Start, sel) * (x - i.Start) * length
            : i.IsCantileverBehaviour && i.IsEndFixed && !i.IsStartFixed ? ub + Interpolate(eps, slope, i.End, sel) * (x - i.End) * length
            : ua + (ub - ua) * (x - i.Start) / (i.End - i.Start);
        // The limit is the interval length over Divider, e.g. 6 m / 300 = 0.02 m; the deflection
        // keeps its sign.
        return new SlsAxisVerification(ux - reference, i.Length / axis.Divider);
    }

    public GoverningUlsVerification GetGoverningUlsVerification()
    {
        // Takes the highest ratio over all combinations and positions. With no result, MaxBy gives
        // null and the record has Ratio 0.
        var best = Results.Uls.Values.SelectMany(p => p.Values).MaxBy(v => v.Ratio);
        return new GoverningUlsVerification(best?.Combination ?? string.Empty, best?.Position ?? 0, best);
    }

    public GoverningSlsVerification GetGoverningSlsVerification()
    {
        // Each position yields one entry per axis from All(); with no entry at all, an empty
        // record with a null verification is returned.
        return Results.Sls.SelectMany(c => c.Value.SelectMany(p => p.Value.All().Select(a => new GoverningSlsVerification(c.Key, p.Key, a.Axis, a.Verification))))
            .MaxBy(g => g.Ratio) ?? new GoverningSlsVerification(string.Empty, 0, string.Empty, null);
    }

    /// <summary>Pour chaque critère vérifié, son taux maximal sur la barre, avec la combinaison et la position.</summary>
    public Dictionary<string, GoverningCriterion> GetGoverningUlsCriteria()
    {
        var result = new Dictionary<string, GoverningCriterion>();
        // Keyed by criterion name; on a tie, the first result met is kept.
        foreach (var v in Results.Uls.Values.SelectMany(p => p.Values))
            foreach (var (criterion, ratio) in v.Ratios)
                if (!result.TryGetValue(criterion.ToString(), out var g) || ratio > g.Ratio)
                    result[criterion.ToString()] = new GoverningCriterion(criterion, ratio, v.Combination, v.Position);
        return result;
    }

    /// <summary>Vérification ELU de la combinaison à la position calculée la plus proche.</summary>
    public SteelSectionVerificationULS GetUlsVerificationAt(string combination, double position)
        => Nearest(Results.Uls[combination], position);

    public SlsAllVerifications GetSlsVerificationAt(string combination, double position)
        => Nearest(Results.Sls[combination], position);

    /// <summary>
    /// The indexers in the two callers throw KeyNotFoundException for an unknown combination, and
    /// MinBy throws on an empty map. Ties go to the first entry in dictionary order.
    /// </summary>
    private static T Nearest<T>(Dictionary<double, T> byPosition, double position)
        => byPosition.MinBy(kv => Math.Abs(kv.Key - position)).Value;
}
