/*
 * Turns UI input into a steel frame model, runs finite element analysis and checks each member.
 * Gantry frames come from a strategy chosen by each gantry's kind. Purlins, bracing, liernes and
 * vertical bracing are then added from roofing plates loaded by the evaluation's snow and wind
 * values. `DesignAndVerify` repeats the full analysis and writes redesigned sections back into the
 * gantry input until no section changes. Every later step pairs items by list position: gantry
 * member i, finite element member i, family i and design result i all refer to the same member.
 */
using Dalrino.API;
using Dalrino.Contracts.Loading;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Evaluation;
using Dalrino.Core.Load;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign;
using Dalrino.Core.StructureDesign.Eurocode3;
using System.Text;
using MemberFamily = Dalrino.Core.StructureDesign.MemberFamily;

namespace Dalrino.API.Services;

public class StructureEvaluationService
{
    private readonly IGantryStrategySolver _strategySolver;

    public StructureEvaluationService(IGantryStrategySolver solver)
    {
        _strategySolver = solver;
    }

    /// <summary>
    /// Registers five gantry strategies. The solver then picks the one that matches a gantry's
    /// `GantryKind` when members are built.
    /// </summary>
    public static StructureEvaluationService CreateDefault()
    {
        var strategies = new List<IGantryStrategy>
        {
            new DoubleGantryStrategy(),
            new SimpleGantryStrategy(),
            new Building1Strategy(),
            new ButterflyGantryStrategy(),
            new Building2S1Strategy()
        };

        var solver = new GantryStrategySolver(strategies);
        return new StructureEvaluationService(solver);
    }

    public StructureEvaluationResult Calculate(StructureEvaluationInputUI uiInput, ICalculationProgress? progress = null, ICalcProfiler? profiler = null)
    {
        StructureEvaluationInput input;
        // `profiler` may be null, and `using` on a null value simply does nothing, so measuring
        // costs nothing when no profiler is given.
        using (profiler?.Measure("API.MapInput"))
        {
            progress?.Report("Mapping UI input to core input", 0.05);
            input = InputMapper.Map(uiInput);
        }
        // The mesh size comes from the project settings and is passed separately because the core
        // input does not carry it.
        return Calculate(input, uiInput.ProjectSettings.Mesh, progress, profiler);
    }

    private StructureEvaluationResult Calculate(
        StructureEvaluationInput input,
        double mesh,
        ICalculationProgress? progress,
        ICalcProfiler? profiler)
    {
        progress?.Report("Calcul des chargements g茅n茅raux", 0.12);

        // Gantry members must exist before the evaluation is built. The evaluation then supplies
        // the snow and wind characteristics that `CreateOtherMembers` needs to load the roofing
        // plates.
        var mbrParam = CreateAllGarntryMembers(input, profiler);

        progress?.Report("Initialisation de l'音valuation structurelle", 0.2);

        var evaluation = new StructureEvaluation(
            input,
            mbrParam,
            profiler);

        progress?.Report("G茅n茅ration de l'ossature secondaire et des chargements lin茅aires", 0.28);

        var others = CreateOtherMembers(input, evaluation, mesh, profiler);

        // Secondary members are appended after the gantry members, so they follow the gantry ones
        // in the evaluation's member list.
        evaluation.GantryMembers.AddRange(others);

        var roofingDirector = new RoofingDirector();

        RoofingInput roofing = input.Roofing;

        // With more than one plate, the roof is treated as two slopes: plate 0 gives the left
        // points and plate 1 the right ones. Otherwise only plate 0 is used, as a single slope.
        Point[][] roofingPoints = roofing.Plates.Count > 1
            ? [roofingDirector.GetPoints2SlopeLeft(roofing, roofing.Plates[0]),
               roofingDirector.GetPoints2SlopeRight(roofing, roofing.Plates[1])
              ]
            : [roofingDirector.GetPoints1Slope(roofing, roofing.Plates[0])
              ];
        var result = new StructureEvaluationResult(
            evaluation,
            input.PermanentLoad,
            roofingPoints
        );

        return result;
    }

    private IEnumerable<MemberParameters> CreateAllGarntryMembers(StructureEvaluationInput input, ICalcProfiler? profiler = null)
    {
        // With no gantry collection there are no frame members, and an empty sequence is returned.
        if (input.AllGantries == null)
            return Enumerable.Empty<MemberParameters>();

        // `SelectMany` is deferred, so strategies run and profiling is measured only when the
        // caller enumerates the result. The lambda's index is the gantry's position in
        // `AllGantries`, and `AdjustInitialSections` later uses it to find that gantry again.
        return input.AllGantries.AllGantries
            .SelectMany((gantry, index) =>
            {
                List<MemberParameters> list;
                using (profiler?.Measure("API.Structure.Gantry")) {
                    // `ToList` builds the members at once, so each one already has its
                    // `GantryIndex` set when the list is handed back.
                    list = _strategySolver.Resolve(gantry.GantryKind).Build(gantry, input.Roofing).ToList();
                    foreach (var m in list) m.GantryIndex = index;
                } // fin list building
                return list;
            });
    }

    private static IEnumerable<MemberParameters> CreateOtherMembers(
        StructureEvaluationInput input,
        StructureEvaluation basic,
        double mesh = 0.5,
        ICalcProfiler? profiler = null)
    {
        var roofingDirector = new RoofingDirector();

        RoofingInput roofingInput = input.Roofing;

        List<LoadingPlate> platesResult;
        using (profiler?.Measure("API.Structure.OtherMembers.plates"))
        {
            // Builds the loaded roofing plates from the snow and wind values, the quarter wind
            // inputs, the permanent load and the mesh size. Purlins, bracing and liernes are all
            // derived from these plates.
            platesResult = roofingDirector
                .Build(roofingInput,
                       basic.SnowChar,
                       basic.WindChar,
                       input.WindInputQuarters,
                       input.PermanentLoad.GetPermanentLoad(),
                       mesh);
        }

        // Lierne, Contrevantement, Pannes, Lisse de Pignon
        var IndexCBV = roofingInput.Contreventement.Objects.Count > 0 ? roofingInput.Contreventement.Objects[0].IndexCBV : 0;
        // `IndexCBV` comes from the first contreventement object, or is 0 when there is none. It
        // picks the braced bay.
        var length = roofingInput.GetTotalLength();
        // Gives the bay's midpoint as a fraction of the building length. For example, x positions
        // 0 and 6 with a total length of 30 give 0.5 × (0 + 6) / 30 = 0.1.
        var medianEpsilon = 0.5 * (roofingInput.GetXPosition(IndexCBV) + roofingInput.GetXPosition(IndexCBV + 1)) / length;

        List<MemberParameters> secondStructure = new();

        // Pannes
        var purlines1 = new PurlinDirector().Build(platesResult, roofingInput.PurlinInputs, mesh, medianEpsilon, roofingInput.Spans, roofingInput.Contreventement.GapCleat);

        // Purlins are added first, ahead of the bracing and liernes.
        secondStructure.AddRange(purlines1);

        var boldColor = roofingInput.Contreventement.ColorRgb;
        // Contrevantement
        var bracingsMembers = new BracingDirector()
            .Build(platesResult, roofingInput.Plates, roofingInput)
            .Select(e => { e.ColorRgb = boldColor; return e; });

        secondStructure.AddRange(bracingsMembers);
        // Lierne
        var liernerDirector = new LierneDirector();

        // Plate i is paired with purlin input i, and the loop stops at the shorter of the two
        // lists, so extra entries on either side are ignored.
        for (int i = 0; i < platesResult.Count && i < roofingInput.PurlinInputs.Count; i++) {
            var loadingPlate = platesResult[i];
            var purlineInput = roofingInput.PurlinInputs[i];
            var mbrs = liernerDirector.Build(loadingPlate, roofingInput, purlineInput, purlineInput.NumberLiernes, roofingInput.Contreventement.GapCleat);

            // Lierne members are wrapped without ULS or SLS context. They take the purlin input's
            // colour and are tagged as roof liernes.
            secondStructure.AddRange(mbrs.Select(m =>
                new MemberParameters(m, null, null)
                { ColorRgb = purlineInput.ColorRgb, MemberType = GantryMemberType.lierneDeToiture }));
        }

        // Croix de Saint Andr茅 ou Palee patte cadre
        if (input.AllGantries?.AllGantries?.Count > IndexCBV)
        {
            // The enclosing check only passes when `IndexCBV` is a valid gantry index. A null
            // gantry list makes the lifted comparison false. The gantry at the braced bay carries
            // the vertical bracing.
            var gantry = input.AllGantries.AllGantries[IndexCBV];
            var foudationType = roofingInput.Contreventement.FoundationType;

            // Takes the first `ContreventementPaleeCadre` among the first contreventement object's
            // vertical bracings. The result is null when there are no objects or no such bracing.
            var paleeCadre = roofingInput.Contreventement.Objects.Count > 0 ? roofingInput.Contreventement.Objects[0]?.VerticalBracings
                                    .OfType<ContreventementPaleeCadre>()
                                    .FirstOrDefault() : null;

            // A Saint Andrew's cross needs only the gantry and roofing. A palee needs a palee
            // frame to be found. With any other foundation type, or a palee without a frame, no
            // vertical bracing members are added.
            if (foudationType == FoundationType.CroixDeSaintAndre) {

                var croixdesaintAndre = new CroixDeSaintAndreDirector().Build(gantry, roofingInput, boldColor);
                secondStructure.AddRange(croixdesaintAndre);

            } else if (foudationType == FoundationType.Palee && paleeCadre != null) {

                var palee = new PaleeCadreDirector().Build(paleeCadre, gantry, roofingInput, boldColor);
                secondStructure.AddRange(palee);

            }

        }
        return secondStructure;

    }

    /// <summary>
    /// Builds and solves the finite element structure, then verifies gantry members (ULS + SLS).
    /// </summary>
    public (List<GantryVerificationMember> GantryMembers, FiniteElementStructure Structure) ResolveAndVerify(
        StructureEvaluationResult result,
        double altitude,
        BuildingUse use = BuildingUse.NormalBatiment,
        double mesh = 0.5,
        bool isSecondOrder = false,
        SteelResistanceCoefficient? resistanceCoef = null,
        ICalculationProgress? progress = null,
        ICalcProfiler? profiler = null)
    {
        // Analysis and verification rely on the same evaluation result, so finite element member i
        // matches gantry member i. When no coefficient is given, a default
        // `SteelResistanceCoefficient` is used.
        var structure = BuildFiniteElementStructure(result, mesh, use, altitude, isSecondOrder, progress, profiler);
        var gantryResults = ComputeGantryResults(result, structure, resistanceCoef ?? new SteelResistanceCoefficient(), progress, profiler);
        return (gantryResults, structure);
    }

    /// <summary>
    /// Iterative section design loop.
    /// After each analysis round, every member family is designed; if a designed
    /// section differs from the current one, the gantry input is updated and
    /// the whole analysis (loads + FEM) is re-run. Loops until no section changes or
    /// <paramref name="maxOuterIterations"/> is reached.
    /// Returns the converged evaluation, gantry results, FEM structure, and the
    /// number of rounds done.
    /// </summary>
    public (StructureEvaluationResult Result,
            List<GantryVerificationMember> GantryMembers,
            FiniteElementStructure Structure,
            int Rounds) DesignAndVerify(
        StructureEvaluationInputUI uiInput,
        double altitude,
        BuildingUse use = BuildingUse.NormalBatiment,
        bool isSecondOrder = false,
        SteelResistanceCoefficient? resistanceCoef = null,
        int maxOuterIterations = 5,
        int maxUlsIterations = 10,
        int maxSlsIterations = 10,
        ICalculationProgress? progress = null,
        ICalcProfiler? profiler = null)
    {
        StructureEvaluationInput input = InputMapper.Map(uiInput);
        double mesh = uiInput.ProjectSettings.Mesh;
        var coef = resistanceCoef ?? new SteelResistanceCoefficient();

        // The section catalogue is loaded from CSV once, before the loop, and reused in every
        // round.
        var allSections = SteelSection.LoadFromCsv(SteelSection.CsvPath);

        StructureEvaluationResult? evaluation = null;
        int round = 1;

        for (; round <= maxOuterIterations; round++)
        {
            // Each round rebuilds everything from `input`. `AdjustInitialSections` edits that
            // input's gantries, so the next round analyses the newly chosen sections.
            evaluation = Calculate(input, mesh, progress, profiler);

            var families = ExtractMemberFamilies(evaluation, uiInput.ProjectSettings, allSections);
            // Current section names are recorded per member, by index, from each member's first
            // point geometry. They are compared later with the designed sections.
            var preDesignNames = evaluation.GantryMembers.Select(p => p.MemberToFiniteElement.PointsData[0].Geometry.Name).ToList();

            var designResult = SteelDesignService.DesignAllFamilies(
                families, coef, maxUlsIterations, maxSlsIterations, mesh, use, altitude, isSecondOrder);

            // The loop stops early in the first round in which no member's section changed.
            if (!AdjustInitialSections(evaluation, preDesignNames, designResult, input))
                break;
        }

        // If the loop runs out without a break, `round` ends one past the limit and is clamped.
        // With a limit of 5, it exits at 6 and reports 5; a break in round 2 reports 2.
        if (round > maxOuterIterations)
            round = maxOuterIterations;

        // The final finite element model is built and solved from the last round's evaluation, and
        // the reported member results come from that model.
        var structure = BuildFiniteElementStructure(evaluation, mesh, use, altitude, isSecondOrder, progress, profiler);
        var gantryResults = ComputeGantryResults(evaluation, structure, coef, progress, profiler);

        return (evaluation, gantryResults, structure, round);
    }

    private static List<MemberFamily> ExtractMemberFamilies(
        StructureEvaluationResult evaluation,
        ProjectSettingsUI project,
        IReadOnlyList<SteelSection> allSections)
    {
        // Exactly one family is added per gantry member, in the same order, so
        // `designResult.Families[i]` lines up with `GantryMembers[i]`.
        var families = new List<MemberFamily>(evaluation.GantryMembers.Count);
        foreach (var member in evaluation.GantryMembers)
        {
            var feMember = member.MemberToFiniteElement;
            // Members without a type or a gantry index are not sized. They get a void family so
            // the index alignment is kept.
            if (!member.MemberType.HasValue || member.GantryIndex < 0)
            {
                families.Add(MemberFamily.Void(new[] { feMember }, Array.Empty<FiniteElementMember>()));
                continue;
            }
            // Candidate sections must share the profile type of the member's first point geometry
            // and must not be in the project's excluded list.
            Dalrino.Contracts.SectionParameter.IGeometry refGeo = feMember.PointsData[0].Geometry;
            var candidates = allSections.Where(s =>
                s.ProfileType == refGeo.ProfileType &&
                !project.ExcludedSections.Contains(s.Name)).ToList();

            families.Add(new MemberFamily
            {
                Members = new[] { feMember },
                FeMembers = Array.Empty<FiniteElementMember>(),
                Material = feMember.Material as SteelMaterial ?? null!,
                UlsContext = member.Context,
                SlsContext = member.SlsContext,
                Candidates = candidates
            });
        }
        return families;
    }

    /// <summary>
    /// Returns true if at least one member received a new section. That result drives the outer
    /// loop in `DesignAndVerify`.
    /// </summary>
    private static bool AdjustInitialSections(
        StructureEvaluationResult evaluation,
        IReadOnlyList<string> preDesignNames,
        AllFamiliesDesignResult designResult,
        StructureEvaluationInput input)
    {
        bool anyAdjusted = false;
        for (int i = 0; i < evaluation.GantryMembers.Count; i++)
        {
            var member = evaluation.GantryMembers[i];
            var designedSection = designResult.Families[i].Section;
            // Members with no designed section, or whose designed name matches the pre-design
            // name, leave the input unchanged.
            if (designedSection == null) continue;
            if (designedSection.Name == preDesignNames[i]) continue;

            var gantry = input.AllGantries!.AllGantries[member.GantryIndex];
            // `ToDictionary` builds a new map of the gantry's member sections. Only the entry for
            // this member's type is replaced, keeping its material, and the whole map is then set
            // back on the gantry.
            var sections = gantry.MembersSections
                .ToDictionary(kv => kv.Key, kv => kv.Value);

            var current = sections[member.MemberType!.Value];
            sections[member.MemberType!.Value] = new MemberSectionInput(
                current.Material,
                new SectionItem { Name = designedSection.Name, ProfileType = designedSection.ProfileType }
            );

            // Because sections are keyed by member type, every member of that type in the same
            // gantry takes the new section in the next round.
            gantry.SetMembers(sections);
            anyAdjusted = true;
        }
        return anyAdjusted;
    }

    /// <summary>
    /// Builds and prepares the model but skips solving. This is useful when only geometry or
    /// meshing is needed.
    /// </summary>
    public FiniteElementStructure BuildStructure(
        StructureEvaluationResult result,
        double altitude,
        BuildingUse use = BuildingUse.NormalBatiment,
        double mesh = 0.5,
        ICalculationProgress? progress = null,
        ICalcProfiler? profiler = null)
        => BuildFiniteElementStructure(
            result,
            mesh,
            use,
            altitude,
            isSecondOrder: false,
            progress,
            profiler,
            computeSolve: false);

    private static FiniteElementStructure BuildFiniteElementStructure(
        StructureEvaluationResult result,
        double mesh,
        BuildingUse use,
        double altitude,
        bool isSecondOrder,
        ICalculationProgress? progress,
        ICalcProfiler? profiler = null,
        bool computeSolve = true)
    {
        var gantryMembers = result.GantryMembers;
        int count = gantryMembers.Count;
        var finiteElementMembers = new FiniteElementMember[count];
        // One core is left free, but there is always at least one worker. With 8 cores this gives
        // 7; with 1 core it gives 1.
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount - 1)
        };
        // Each iteration writes only its own array slot, so the parallel loop keeps the original
        // member order that `ComputeGantryResults` relies on.
        Parallel.For(0, count, parallelOptions, i =>
        {
            var feMember = gantryMembers[i];
            finiteElementMembers[i] = new FiniteElementMember(feMember.MemberToFiniteElement);
        });

        progress?.Report("Cr茅ation des 茅l茅ments finis", 0.5);
        var femembers = finiteElementMembers.ToList();

        var newFEstruc = new FiniteElementStructure(
            femembers,
            use,
            altitude);

        // Meshing with `mesh` happens in `Prepare`, which runs before `Compute`. The assembly
        // point trace runs on the prepared model, whether or not it is solved.
        newFEstruc.Prepare(mesh, profiler);
        TraceAssemblyPointDiagnostics(newFEstruc);
        if (computeSolve)
        {
            progress?.Report("R茅solution du syst猫me ELU", 0.65);
            newFEstruc.Compute(isSecondOrder, profiler);
        }

        return newFEstruc;
    }

    private static readonly string DiagLog = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dalrino", "dalrino-diag.log");

    private static void TraceAssemblyPointDiagnostics(FiniteElementStructure estruc)
    {
        try
        {
            // Assembly points are compared with a tolerance of 1e-3.
            var (points, conflicts, warnings) = estruc.AnalyseAssemblyPoints(tol: 1e-3);
            var sb = new StringBuilder();
            sb.AppendLine($"[{DateTime.Now:O}] === ASSEMBLY POINT DIAGNOSTIC ===");
            sb.AppendLine();
            sb.AppendLine($"--- Total points: {points.Count}");
            sb.AppendLine();

            sb.AppendLine("--- Point list ---");
            foreach (var p in points)
            {
                sb.AppendLine($"Point {p.id,4}: X={p.Point.X:F3} Y={p.Point.Y:F3} Z={p.Point.Z:F3}");
            }
            sb.AppendLine();

            sb.AppendLine($"--- Assembly POINT CONFLICTS ({conflicts.Count}) ---");
            foreach (var c in conflicts)
            {
                sb.AppendLine($"  CONFLIT: {c}");
            }

            sb.AppendLine();
            sb.AppendLine($"--- Assembly point WARNINGS ({warnings.Count}) ---");
            foreach (var w in warnings)
            {
                sb.AppendLine($"  WARNING: {w}");
            }

            // `WriteAllText` overwrites the log, so it only ever holds the latest build's
            // diagnostic.
            Directory.CreateDirectory(Path.GetDirectoryName(DiagLog)!);
            File.WriteAllText(DiagLog, sb.ToString(), Encoding.UTF8);
        }
        catch { /* Diagnostic non critique */ }
    }

    /// <summary>
    /// Computes the maximum ULS Ratio for a member under a replacement section/material
    /// by morphing the member's epsilons and points in-memory, then running ComputeULS.
    /// Does not mutate the calculation pipeline — caller is responsible for committing
    /// the section change before the next analysis.
    /// </summary>
    public static double EvaluateMaxULSWithSection(
        SteelVerificationMember existingVerif,
        FiniteElementMember feMember,
        SteelSection sectionOverride,
        SteelMaterial materialOverride,
        SteelResistanceCoefficient resistanceCoef)
    {
        // The original point geometries, epsilon geometries and epsilon materials are saved by
        // index so the `finally` block can put them back.
        var member = feMember.Member;
        List<Dalrino.Contracts.SectionParameter.IGeometry> savedGeometries = member.PointsData.ConvertAll(p => p.Geometry);
        List<Dalrino.Contracts.SectionParameter.IGeometry> savedEpsGeometries = feMember.AllEpsilons.ConvertAll(e => e.Geometry);
        List<IMaterial> savedEpsMaterials = feMember.AllEpsilons.ConvertAll(e => (IMaterial)e.Material);

        try
        {
            foreach (var p in member.PointsData)
                p.Geometry = sectionOverride;

            foreach (var eps in feMember.AllEpsilons)
            {
                // Each epsilon's geometry is re-interpolated from the overridden point geometries
                // at its position along the member, and the override material is applied.
                eps.Geometry = member.GetInterpolatedGeometry(eps.Epsilon);
                eps.Material = materialOverride;
            }

            // A fresh verification member reuses the existing member and its ULS and SLS contexts,
            // so only the section and material differ from the original check.
            var verif = new SteelVerificationMember(new MemberParameters(existingVerif.Member, existingVerif.Context, existingVerif.SLSContext));
            verif.ComputeULS(feMember, resistanceCoef);

            // Takes the worst ratio across all ULS entries. It returns 0 when there are no ratios
            // at all.
            return verif.Results.Uls.SelectMany(kv => kv.Value.Values).Select(v => v.Ratio).DefaultIfEmpty(0d).Max();
        }
        finally
        {
            // Restoration runs even if `ComputeULS` throws, so the member is left exactly as it
            // was before the trial.
            for (int i = 0; i < member.PointsData.Count; i++)
                member.PointsData[i].Geometry = savedGeometries[i];
            for (int i = 0; i < feMember.AllEpsilons.Count; i++)
            {
                feMember.AllEpsilons[i].Geometry = savedEpsGeometries[i];
                feMember.AllEpsilons[i].Material = savedEpsMaterials[i];
            }
        }
    }

    private static List<GantryVerificationMember> ComputeGantryResults(
        StructureEvaluationResult result,
        FiniteElementStructure structure,
        SteelResistanceCoefficient coef,
        ICalculationProgress? progress,
        ICalcProfiler? profiler = null)
    {
        // Result slots stay null for any member skipped below.
        var cleanResults = new GantryVerificationMember[structure.FiniteElementMembers.Count];
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount - 1)
        };

        Parallel.For(0, structure.FiniteElementMembers.Count, parallelOptions, e =>
        {
            var feMember = structure.FiniteElementMembers[e];
            // Finite element member e and gantry member e describe the same member because the
            // structure was built from `GantryMembers` in order.
            var mbrParam = result.GantryMembers[e];

            // Members with these two names get no verification, and their slots stay null.
            if (feMember.Member.Name == "mmbr_1_pgc_2" || feMember.Member.Name == "mmbr_1_pgc_3")
                return;

            var mbrResult = new SteelVerificationMember(mbrParam);
            mbrResult.ComputeULS(feMember, coef);
            mbrResult.ComputeULSAccidental(feMember, coef);
            // SLS checks run only when the member has an SLS context. ULS and accidental ULS
            // checks always run.
            if (mbrParam.SlsContext != null)
            {
                mbrResult.ComputeSLS(feMember);
            }
            cleanResults[e] = new GantryVerificationMember(mbrResult, mbrParam.MemberType, mbrParam.GantryIndex, mbrParam.PurlinVersantIndex);
        });

        progress?.Report("Calcul termin茅", 1);
        // `OfType` drops the null slots, so skipped members are absent from the returned list.
        var results = cleanResults.OfType<GantryVerificationMember>().ToList();

        return results;
    }
    /// <summary>
    /// Initializes <see cref="ProjectSettingsUI.ExcludedSections"/> by fetching all sections
    /// from the repository and applying the caller-provided per-section predicate
    /// <paramref name="shouldExclude"/>.
    /// </summary>
    public static async Task InitializeExcludedSectionsAsync(
        ProjectSettingsUI settings,
        Dalrino.Contracts.Interfaces.ISteelRepository repo,
        Func<Dalrino.Contracts.SectionParameter.SteelSection, bool> shouldExclude)
    {
        var sections = await repo.GetAllSectionsAsync();
        // Clearing first means that calling this again replaces the excluded list instead of
        // adding to it.
        settings.ExcludedSections.Clear();
        foreach (var s in sections)
        {
            if (shouldExclude(s))
                settings.ExcludedSections.Add(s.Name);
        }
    }
}
