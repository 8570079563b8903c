using Dalrino.Contracts.Loading;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;

namespace Dalrino.Core.StructureDesign;

/// <summary>
/// Dimensionnement des familles sous les efforts d'une analyse : pour chaque famille, le candidat
/// le plus léger dont les taux ELU (et accidentels) et ELS restent ≤ 1.
/// </summary>
public static class SteelDesignService
{
    /// <summary>
    /// Les efforts sont ceux des FeMembers des familles, ou, si une famille à dimensionner n'en a
    /// pas, ceux d'un calcul de la structure formée des barres de toutes les familles (maillage
    /// <paramref name="mesh"/>). Phase ELU : recherche par dichotomie parmi les candidats triés par
    /// poids (au plus <paramref name="maxUlsIterations"/> essais, celui de la section de l'analyse
    /// compris), les efforts restant ceux de l'analyse ; les candidats plus légers mais plus raides que
    /// la section de l'analyse sont écartés, et celle-ci, si elle passe, borne la recherche. Phase
    /// ELS : à partir de ce candidat, on passe au suivant tant que la flèche, estimée en proportion
    /// de l'inertie, dépasse sa limite (au plus <paramref name="maxSlsIterations"/> essais).
    /// </summary>
    public static AllFamiliesDesignResult DesignAllFamilies(
        IReadOnlyList<MemberFamily> families,
        SteelResistanceCoefficient coef,
        int maxUlsIterations,
        int maxSlsIterations,
        double mesh,
        BuildingUse use = BuildingUse.NormalBatiment,
        double altitude = 0,
        bool isSecondOrder = false)
    {
        var feByMember = new Dictionary<Member, FiniteElementMember>(ReferenceEqualityComparer.Instance);
        foreach (var f in families)
            for (int i = 0; i < f.FeMembers.Count && i < f.Members.Count; i++)
                feByMember[f.Members[i]] = f.FeMembers[i];
        if (families.Any(f => NeedsDesign(f) && f.Members.Any(m => !feByMember.ContainsKey(m))))
        {
            var structure = new FiniteElementStructure(families.SelectMany(f => f.Members).Select(m => new FiniteElementMember(m)).ToList(), use, altitude);
            structure.Prepare(mesh);
            structure.Compute(isSecondOrder);
            foreach (var fe in structure.FiniteElementMembers) feByMember[fe.Member] = fe;
        }

        var result = new AllFamiliesDesignResult();
        foreach (var family in families)
            result.Families.Add(NeedsDesign(family)
                ? Design(family, family.Members.Select(m => feByMember[m]).ToList(), coef, maxUlsIterations, maxSlsIterations)
                : new FamilyDesignResult(null));
        return result;
    }

    private static bool NeedsDesign(MemberFamily f) => !f.IsVoid && f.Candidates.Count > 0 && f.Members.Count > 0;

    private static FamilyDesignResult Design(MemberFamily family, List<FiniteElementMember> fes, SteelResistanceCoefficient coef, int maxUls, int maxSls)
    {
        // Un candidat plus léger mais plus raide (I_y ou I_z) que la section de l'analyse attirerait plus d'efforts
        // que ceux de l'analyse (IPE300 sous les efforts d'un HEB180) : il n'est pas retenu sur ces efforts.
        var analysed = family.Members[0].PointsData[0].Geometry;
        var candidates = family.Candidates.Where(c => c.A >= analysed.A || c.I_y <= analysed.I_y && c.I_z <= analysed.I_z)
            .OrderBy(c => c.A).ThenBy(c => c.Name).ToList();
        var uls = new Dictionary<int, double>();
        double Uls(int k) => uls.TryGetValue(k, out var r) ? r : uls[k] = fes.Max(fe => UlsRatio(family, fe, candidates[k], coef));

        // Flèches de l'analyse (section actuelle) : axes Y, Y3 (inertie I_z) et Z, Z3 (inertie I_y).
        var sls = fes.Select(fe => SlsState(family, fe)).ToList();
        double Sls(int k) => sls.Select(t => Math.Max(t.Y * t.Iz / candidates[k].I_z, t.Z * t.Iy / candidates[k].I_y)).DefaultIfEmpty(0).Max();

        // Les taux ne sont pas monotones en poids (IPE, HEA, HEB mêlés) : la section de l'analyse, si elle passe,
        // borne la recherche aux candidats plus légers, et la dichotomie ne peut plus en rendre une plus lourde.
        int current = candidates.FindIndex(c => c.Name == analysed.Name);
        bool keep = current >= 0 && Uls(current) <= 1 && Sls(current) <= 1;
        int lo = 0, hi = keep ? current - 1 : candidates.Count - 1, found = -1;
        for (int it = current >= 0 ? 1 : 0; lo <= hi && it < maxUls; it++)
        {
            int mid = (lo + hi) / 2;
            if (Uls(mid) <= 1) { found = mid; hi = mid - 1; }
            else lo = mid + 1;
        }
        for (int k = found, it = 0; k >= 0 && k < candidates.Count && it < maxSls; k++, it++)
            if (Sls(k) <= 1 && Uls(k) <= 1)
                return new FamilyDesignResult(candidates[k]);
        // Aucun candidat passant trouvé dans les essais : la section de l'analyse si elle passe, sinon le plus lourd.
        return new FamilyDesignResult(keep ? candidates[current] : family.Candidates.MaxBy(c => c.A));
    }

    /// <summary>
    /// Taux ELU maximal (combinaisons ELU et accidentelles) de la barre sous une autre section, sans nouveau calcul :
    /// StructureEvaluationService.EvaluateMaxULSWithSection ne lit que les combinaisons ELU.
    /// </summary>
    private static double UlsRatio(MemberFamily family, FiniteElementMember fe, SteelSection section, SteelResistanceCoefficient coef)
    {
        var member = fe.Member;
        var points = member.PointsData.ConvertAll(p => p.Geometry);
        var geometries = fe.AllEpsilons.ConvertAll(e => e.Geometry);
        var materials = fe.AllEpsilons.ConvertAll(e => e.Material);
        try
        {
            foreach (var p in member.PointsData) p.Geometry = section;
            foreach (var e in fe.AllEpsilons)
            {
                e.Geometry = member.GetInterpolatedGeometry(e.Epsilon);
                if (family.Material != null) e.Material = family.Material;
            }
            var verif = new SteelVerificationMember(new MemberParameters(member, family.UlsContext, family.SlsContext));
            verif.ComputeULS(fe, coef);
            verif.ComputeULSAccidental(fe, coef);
            return verif.GetGoverningUlsVerification().Ratio;
        }
        finally
        {
            for (int i = 0; i < points.Count; i++) member.PointsData[i].Geometry = points[i];
            for (int i = 0; i < geometries.Count; i++) { fe.AllEpsilons[i].Geometry = geometries[i]; fe.AllEpsilons[i].Material = materials[i]; }
        }
    }

    /// <summary>Taux ELS maximaux par direction locale sous la section de l'analyse, et ses inerties.</summary>
    private static (double Y, double Z, double Iy, double Iz) SlsState(MemberFamily family, FiniteElementMember fe)
    {
        if (family.SlsContext == null) return (0, 0, 1, 1);
        var verif = new SteelVerificationMember(new MemberParameters(fe.Member, family.UlsContext, family.SlsContext));
        verif.ComputeSLS(fe);
        var all = verif.Results.Sls.Values.SelectMany(p => p.Values).ToList();
        double y = all.Select(v => Math.Max(v.Y?.Ratio ?? 0, v.Y3?.Ratio ?? 0)).DefaultIfEmpty(0).Max();
        double z = all.Select(v => Math.Max(v.Z?.Ratio ?? 0, v.Z3?.Ratio ?? 0)).DefaultIfEmpty(0).Max();
        var g = fe.Member.PointsData[0].Geometry;
        return (y, z, g.I_y, g.I_z);
    }
}
