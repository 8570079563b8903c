/*
 * Meshes members into one 3D frame and solves it for every load case and EN 1990 combination.
 * Prepare meshes each member, merges its assembly points into shared nodes through a spatial grid,
 * marks the DOFs held by supports and builds the beam elements with their hinges and loads.
 * Compute numbers the free equations, builds one sparse pattern and ordering, and factorizes the
 * first-order stiffness once for all load cases. It then superposes the cases into combinations,
 * or iterates each one at second order, and writes forces and displacements onto every member by
 * combination name. Prepare must run before Compute, and SolveReactions reuses the factor Compute
 * leaves.
 */
using System.Reflection;
using CSparse.Double.Factorization;
using CSparse.Storage;
using Dalrino.Contracts.Loading;

namespace Dalrino.Core;

/// <summary>
/// The 3D frame of all members: Prepare meshes them and merges their assembly points, Compute solves
/// every load case (ForceKind, id), forms the EN 1990 combinations and writes the results onto each
/// FiniteElementMember by combination name.
/// </summary>
public class FiniteElementStructure
{
    /// <summary>The one BuildingUse (NormalBatiment) takes the ψ of <see cref="Psi0Snow"/> and <see cref="Psi0Wind"/>.</summary>
    public FiniteElementStructure(List<FiniteElementMember> members, BuildingUse use, double altitude)
    {
        FiniteElementMembers = members;
        // The altitude is used only by Psi0Snow.
        _altitude = altitude;
    }

    public List<FiniteElementMember> FiniteElementMembers { get; }

    private readonly double _altitude;
    /// <summary>
    /// Filled by Prepare, sorted by kind then id; this order drives the order in which combinations
    /// are built.
    /// </summary>
    private readonly List<(ForceKind Kind, int Id)> _loadCases = [];
    /// <summary>Combination name → factor per load case.</summary>
    private readonly Dictionary<string, Dictionary<(ForceKind Kind, int Id), double>> _combinations = [];
    /// <summary>
    /// Combination names per family, in the order BuildCombinations creates them; copied onto every
    /// member.
    /// </summary>
    private readonly List<string> _uls = [], _acc = [], _sls = [];

    /// <summary>Merging distance of assembly points (m).</summary>
    private const double AssemblyTolerance = 1e-3;

    /// <summary>
    /// Structure node points; node n owns global DOFs 6n to 6n+5.
    /// </summary>
    private readonly List<Point> _nodes = [];
    /// <summary>
    /// One entry per assembly point met, kept only for AnalyseAssemblyPoints.
    /// </summary>
    private readonly List<(int Node, FiniteElementMember Member, double Eps, Point Point)> _assemblyPoints = [];
    private readonly List<BeamElement> _elements = [];
    /// <summary>
    /// Per global DOF, true when at least one support holds it.
    /// </summary>
    private bool[] _held = [];
    /// <summary>
    /// Global DOF to equation number, −1 for held or idle DOFs; _neq counts the free equations.
    /// </summary>
    private int[] _eq = [];
    private int _neq;
    /// <summary>
    /// Sum of |K0g| diagonal terms per equation, the scale for the pivot check.
    /// </summary>
    private double[] _diag = [];
    /// <summary>
    /// Set by Compute; SolveReactions relies on it.
    /// </summary>
    private SparseLDL? _factor;
    private bool _prepared;

    public void Prepare(double mesh, ICalcProfiler? profiler = null)
    {
        using var _ = profiler?.Measure("FE.Prepare");
        // Everything derived from a previous Prepare is dropped, so Prepare can be called again
        // with another mesh.
        _nodes.Clear(); _assemblyPoints.Clear(); _elements.Clear(); _loadCases.Clear(); _factor = null;
        // Grid cells of side AssemblyTolerance, keyed by floor(coordinate / tolerance), holding
        // node ids.
        var grid = new Dictionary<(long, long, long), List<int>>();
        foreach (var fm in FiniteElementMembers)
        {
            fm.Mesh(mesh);
            var m = fm.Member;
            // Assembly characteristics snap to the nearest mesh node of the member.
            var assembly = new HashSet<int>(m.Characteristics.OfType<AssemblyChar>().Select(a => fm.NodeIndexOf(a.Position)));
            // With AddNodes, every point-data node of the member is also an assembly node.
            if (m.AddNodes) foreach (var p in m.PointsData) assembly.Add(fm.NodeIndexOf(p.Epsilon));
            fm.NodeIds = new int[fm.AllEpsilons.Count];
            for (int k = 0; k < fm.AllEpsilons.Count; k++)
            {
                var pt = fm.AllEpsilons[k].Point;
                // Only assembly nodes are shared; every other mesh node gets its own new node even
                // if it coincides with another member's point, so members touching elsewhere are
                // not connected.
                if (assembly.Contains(k))
                {
                    fm.NodeIds[k] = FindOrAddNode(grid, pt);
                    _assemblyPoints.Add((fm.NodeIds[k], fm, fm.AllEpsilons[k].Epsilon, pt));
                }
                else { fm.NodeIds[k] = _nodes.Count; _nodes.Add(pt); }
            }
        }
        // Sized only once every member is meshed, when the node count is known.
        _held = new bool[6 * _nodes.Count];
        foreach (var fm in FiniteElementMembers)
        {
            foreach (var s in fm.Member.Characteristics.OfType<SupportChar>())
            {
                // A support acts on the structure node of the mesh node nearest to its position.
                int n = fm.NodeIds[fm.NodeIndexOf(s.Position)];
                var rel = s.DegreesOfFreedom.ToArray();
                // A DOF is held as soon as any support at that node does not release it.
                for (int d = 0; d < 6; d++) if (!rel[d]) _held[6 * n + d] = true;
            }
            BuildElements(fm);
        }
        // Load cases come only from element load keys, so a force kind producing no OwnWeight or
        // LinearForce load gets no case.
        _loadCases.AddRange(_elements.SelectMany(e => e.Loads.Keys).Distinct().OrderBy(k => k.Item1).ThenBy(k => k.Item2));
        _prepared = true;
    }

    /// <summary>
    /// A cell is as wide as the tolerance, so any node within it of p lies in the 27 cells around
    /// p's cell; the first one found is returned, not the nearest. Example: p.X = 0.0025 gives cx =
    /// 2 and cells 1 to 3 are searched.
    /// </summary>
    private int FindOrAddNode(Dictionary<(long, long, long), List<int>> grid, Point p)
    {
        double t = AssemblyTolerance;
        long cx = (long)Math.Floor(p.X / t), cy = (long)Math.Floor(p.Y / t), cz = (long)Math.Floor(p.Z / t);
        for (long i = cx - 1; i <= cx + 1; i++)
            for (long j = cy - 1; j <= cy + 1; j++)
                for (long k = cz - 1; k <= cz + 1; k++)
                    if (grid.TryGetValue((i, j, k), out var list))
                        foreach (var n in list) if (_nodes[n].DistanceTo(p) <= t) return n;
        // A new node is stored only in its own cell.
        int id = _nodes.Count;
        _nodes.Add(p);
        if (!grid.TryGetValue((cx, cy, cz), out var l)) grid[(cx, cy, cz)] = l = [];
        l.Add(id);
        return id;
    }

    private void BuildElements(FiniteElementMember fm)
    {
        var m = fm.Member;
        fm.Elements.Clear();
        int count = fm.AllEpsilons.Count;
        var byIndex = new BeamElement?[count - 1];
        for (int k = 0; k < count - 1; k++)
        {
            int n1 = fm.NodeIds[k], n2 = fm.NodeIds[k + 1];
            // Two mesh nodes of this member merged into one assembly node: no element is built and
            // byIndex[k] stays null.
            if (n1 == n2) continue;
            // Section and material are taken at the element midpoint.
            double a = fm.AllEpsilons[k].Epsilon, b = fm.AllEpsilons[k + 1].Epsilon, mid = 0.5 * (a + b);
            var g = m.GetInterpolatedGeometry(mid);
            var mat = m.GetInterpolatedMaterial(mid);
            if (g == null || mat == null) throw new InvalidOperationException($"Member '{m.Name}' has no section or no material.");
            var p1 = fm.AllEpsilons[k].Point; var p2 = fm.AllEpsilons[k + 1].Point;
            var e = new BeamElement
            {
                Owner = fm, K1 = k, N1 = n1, N2 = n2, EpsA = a, EpsB = b, L = p1.DistanceTo(p2),
                EA = mat.E * g.A, GJ = mat.G * g.I_t, EIy = mat.E * g.I_y, EIz = mat.E * g.I_z,
                EAalpha = mat.E * g.A * mat.Alpha, Weight = mat.Rho * g.A * OwnWeight.G
            };
            // The element frame follows the member roll; see SetFrame.
            SetFrame(e, (p2 - p1).Normalize(), m.Roll);
            byIndex[k] = e;
        }
        // Hinges: released on the element on the Direction side of the node, this member only.
        foreach (var h in m.Characteristics.OfType<HingeChar>())
        {
            int k = fm.NodeIndexOf(h.Position);
            // Positive uses the element starting at node k, Negative the one ending there; at the
            // last node or at node 0 only one element exists and it is used whatever the
            // direction.
            bool start = h.Direction == Direction.Positive ? k < count - 1 : k == 0;
            var e = start ? byIndex[k] : byIndex[k - 1];
            if (e == null) continue;
            // Local DOFs 0 to 5 belong to the element start, 6 to 11 to its end; +3, +4, +5 are
            // rx, ry, rz.
            int o = start ? 0 : 6;
            if (h.IsHinged.Torsion) e.Released[o + 3] = true;
            if (h.IsHinged.RotationY) e.Released[o + 4] = true;
            if (h.IsHinged.RotationZ) e.Released[o + 5] = true;
        }
        // Torsion released at two places would leave the part between them free to spin: only the
        // first release is kept (the member carries no torque either way).
        bool seen = false;
        // Elements are walked in member order, start before end, so the release nearest epsilon 0
        // survives.
        foreach (var e in byIndex)
            if (e != null)
                foreach (int o in new[] { 3, 9 })
                    if (e.Released[o]) { if (seen) e.Released[o] = false; seen = true; }
        foreach (var e in byIndex)
        {
            if (e == null) continue;
            // Build runs after the releases are set, since HasRelease and the condensed K0 depend
            // on them.
            e.Build();
            foreach (var f in m.Forces)
            {
                // Only OwnWeight and LinearForce give element loads; other force types are ignored
                // here.
                var v = f is OwnWeight ? e.OwnWeightLoad() : f is LinearForce lf ? e.LineLoad(lf) : null;
                if (v == null) continue;
                // Forces with the same key add into one 13-entry vector.
                if (e.Loads.TryGetValue(f.Key, out var acc)) for (int i = 0; i < 13; i++) acc[i] += v[i];
                else e.Loads[f.Key] = v;
            }
            fm.Elements.Add(e);
            _elements.Add(e);
        }
    }

    /// <summary>Local frame: x along the element; y = Zg × x (Xg × x for a vertical element), z = x × y; then the roll ρ
    /// (rows y' = cosρ·y − sinρ·z, z' = sinρ·y + cosρ·z, as RotationMatrixClass.SphericalRotation).</summary>
    internal static void SetFrame(BeamElement e, Point x, double roll)
    {
        // Zg is the reference unless the element is nearly vertical, where Zg × x would vanish.
        // Example: x = (1,0,0) gives y = (0,1,0) and z = (0,0,1).
        var y = Math.Abs(x.Z) > 0.999999 ? new Point(1, 0, 0).Cross(x).Normalize() : new Point(0, 0, 1).Cross(x).Normalize();
        var z = x.Cross(y);
        double c = Math.Cos(roll), s = Math.Sin(roll);
        // Roll turns y and z about x; a roll of 0 keeps them.
        var y2 = c * y - s * z; var z2 = s * y + c * z;
        Point[] rows = [x, y2, z2];
        for (int i = 0; i < 3; i++) { e.Lambda[i, 0] = rows[i].X; e.Lambda[i, 1] = rows[i].Y; e.Lambda[i, 2] = rows[i].Z; }
    }

    /// <summary>
    /// The assembly nodes, then as texts: coincident points (two assembly points of one member merged
    /// into one node, or distinct nodes closer than tol) and close points (nodes between tol and 10·tol apart).
    /// </summary>
    public (List<(int id, Point Point)> Points, List<string> Conflicts, List<string> Warnings) AnalyseAssemblyPoints(double tol = 1e-3)
    {
        // Each assembly node once, by increasing id.
        var ids = _assemblyPoints.Select(a => a.Node).Distinct().OrderBy(i => i).ToList();
        var points = ids.Select(i => (i, _nodes[i])).ToList();
        var conflicts = new List<string>();
        var warnings = new List<string>();
        // Grouping by node and member: one member with two distinct epsilons in one node means
        // some of its elements were dropped in BuildElements.
        foreach (var g in _assemblyPoints.GroupBy(a => (a.Node, a.Member)))
        {
            var eps = g.Select(a => a.Eps).Distinct().ToList();
            if (eps.Count > 1)
                conflicts.Add($"Node {g.Key.Node}: member '{g.Key.Member.Member.Name}' has assembly points at ε = {string.Join(", ", eps.Select(e => e.ToString("F4")))} in one node");
        }
        // Sorting by X lets the inner loop stop once the X gap exceeds 10·tol, since no farther
        // pair can be within 10·tol.
        var sorted = points.OrderBy(p => p.Item2.X).ToList();
        for (int i = 0; i < sorted.Count; i++)
            for (int j = i + 1; j < sorted.Count && sorted[j].Item2.X - sorted[i].Item2.X <= 10 * tol; j++)
            {
                double d = sorted[i].Item2.DistanceTo(sorted[j].Item2);
                // Only assembly nodes are compared; pairs within tol are conflicts, pairs within
                // 10·tol warnings.
                if (d <= tol) conflicts.Add($"Nodes {sorted[i].i} and {sorted[j].i} are {d:E2} m apart but not merged");
                else if (d <= 10 * tol) warnings.Add($"Nodes {sorted[i].i} and {sorted[j].i} are close ({d:F4} m) but not merged");
            }
        return (points, conflicts, warnings);
    }

    // ---------------------------------------------------------------- solve

    public void Compute(bool isSecondOrder = false, ICalcProfiler? profiler = null)
    {
        // Prepare builds the nodes, elements and load cases this method reads.
        if (!_prepared) throw new InvalidOperationException("Prepare(mesh) must run before Compute.");
        _combinations.Clear(); _uls.Clear(); _acc.Clear(); _sls.Clear();
        var lcU = new Dictionary<(ForceKind, int), double[]>();
        var lcP = new Dictionary<(ForceKind, int), double[][]>();
        using (profiler?.Measure("FE.Solve.LoadCases"))
        {
            // Condensed loads per case and element are built once and used both for the idle-DOF
            // check and for the solves.
            var lcLoads = _loadCases.ToDictionary(lc => lc, lc => _elements.Select(e => Condensed(e, lc)).ToArray());
            NumberEquations(lcLoads.Values);
            BuildPattern();
            // One first-order factorization serves every load case and, later, SolveReactions.
            _factor = Factorize(Assemble(null), "first order");
            foreach (var lc in _loadCases)
            {
                var loads = lcLoads[lc];
                var u = Solve(_factor, loads);
                lcU[lc] = u;
                // First-order end forces p = K0·u − f in local axes, with the condensed loads.
                lcP[lc] = _elements.Select((e, i) => BeamElement.EndForces(e.K0, e.ToLocal(e.Gather(u)), loads[i])).ToArray();
            }
        }
        BuildCombinations();
        var results = new (double[] U, double[][] P)[_combinations.Count];
        var names = _combinations.Keys.ToList();
        using (profiler?.Measure(isSecondOrder ? "FE.Solve.SecondOrder" : "FE.Solve.Combinations"))
        {
            if (!isSecondOrder)
                for (int c = 0; c < names.Count; c++) results[c] = Superpose(_combinations[names[c]], lcU, lcP);
            else
            {
                // Each combination writes only its own results slot; exceptions are gathered and
                // the first one is rethrown after the loop.
                var errors = new System.Collections.Concurrent.ConcurrentBag<Exception>();
                Parallel.For(0, names.Count, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, c =>
                {
                    // The superposed first-order result supplies the starting axial forces.
                    try { results[c] = SecondOrder(names[c], _combinations[names[c]], Superpose(_combinations[names[c]], lcU, lcP)); }
                    catch (Exception ex) { errors.Add(ex); }
                });
                if (!errors.IsEmpty) throw errors.First();
            }
        }
        using (profiler?.Measure("FE.Results"))
        {
            foreach (var fm in FiniteElementMembers)
            {
                // Results of any previous Compute are cleared before the new ones are written.
                fm.InternalForces.Clear(); fm.Displacements.Clear();
                fm.UlsCombinations.Clear(); fm.UlsCombinations.AddRange(_uls);
                fm.AccidentalCombinations.Clear(); fm.AccidentalCombinations.AddRange(_acc);
                fm.SlsCombinations.Clear(); fm.SlsCombinations.AddRange(_sls);
            }
            // Maps each element to its position in the end-force arrays.
            var index = new Dictionary<BeamElement, int>();
            for (int i = 0; i < _elements.Count; i++) index[_elements[i]] = i;
            for (int c = 0; c < names.Count; c++)
            {
                var (u, p) = results[c];
                foreach (var fm in FiniteElementMembers) WriteMemberResults(fm, names[c], u, p, index);
            }
        }
    }

    /// <summary>
    /// The six components of node n; the last argument is 0.
    /// </summary>
    private static ForceValue ToForce(double[] r, int n) => new(r[6 * n], r[6 * n + 1], r[6 * n + 2], r[6 * n + 3], r[6 * n + 4], r[6 * n + 5], 0);

    /// <summary>Reactions of a member's supports (order of FiniteElementMember.Supports).</summary>
    internal List<ForceValue> SupportReactionsOf(FiniteElementMember fm, double[] nodal)
        => fm.Supports.Select(s => ToForce(nodal, fm.NodeIds[fm.NodeIndexOf(s.Position)])).ToList();

    /// <summary>First-order solve of one member's given forces as one load case; nodal reactions.</summary>
    internal double[] SolveReactions(FiniteElementMember fm, List<Force> forces)
    {
        // One load vector per element, zero except on the given member's elements, so the
        // structure's factor can be reused.
        var loads = new double[_elements.Count][];
        for (int i = 0; i < _elements.Count; i++)
        {
            var e = _elements[i];
            var f = new double[13];
            if (e.Owner == fm)
                foreach (var force in forces)
                {
                    var v = force is OwnWeight ? e.OwnWeightLoad() : force is LinearForce lf ? e.LineLoad(lf) : null;
                    if (v != null) for (int j = 0; j < 13; j++) f[j] += v[j];
                }
            // LocalStiffness condenses f in place for elements with hinges.
            if (e.HasRelease) e.LocalStiffness(0, f);
            loads[i] = f;
        }
        var u = Solve(_factor!, loads);
        // Reactions are kept only at held DOFs.
        return NodalReactions(_elements.Select((e, i) => BeamElement.EndForces(e.K0, e.ToLocal(e.Gather(u)), loads[i])).ToArray());
    }

    /// <summary>Condensed local load vector of a load case (copy).</summary>
    private static double[] Condensed(BeamElement e, (ForceKind, int) lc)
    {
        // Copy, because condensation changes f in place and the stored Loads must stay uncondensed
        // for SecondOrder and AxialForce.
        var f = e.Loads.TryGetValue(lc, out var v) ? (double[])v.Clone() : new double[13];
        if (e.HasRelease) e.LocalStiffness(0, f);
        return f;
    }

    private void NumberEquations(IEnumerable<double[][]> condensedLoads)
    {
        int nd = 6 * _nodes.Count;
        var diag = new double[nd];
        foreach (var e in _elements)
            for (int i = 0; i < 12; i++) diag[Dof(e, i)] += Math.Abs(e.K0g[i, i]);
        double max = diag.DefaultIfEmpty(0).Max();
        _eq = new int[nd];
        _neq = 0;
        var idle = new List<int>();
        for (int d = 0; d < nd; d++)
        {
            if (_held[d]) { _eq[d] = -1; continue; }
            // Idle: at most 1e-14 of the largest diagonal, e.g. a rotation at a node where every
            // member is hinged about that axis.
            if (diag[d] <= 1e-14 * max) { _eq[d] = -1; idle.Add(d); continue; }
            _eq[d] = _neq++;
        }
        // A free DOF that no element stiffens (a node where every member is hinged) is held, unless it is loaded.
        if (idle.Count > 0)
        {
            var load = new double[nd];
            // Loads are summed in absolute value over all cases, so loads cancelling between cases
            // still count.
            foreach (var loads in condensedLoads)
                for (int k = 0; k < _elements.Count; k++)
                {
                    var fg = _elements[k].ToGlobalVector(loads[k]);
                    for (int i = 0; i < 12; i++) load[Dof(_elements[k], i)] += Math.Abs(fg[i]);
                }
            foreach (int d in idle)
                if (load[d] > 1e-9)
                    throw new InvalidOperationException($"The structure is a mechanism: node {d / 6} has a loaded degree of freedom that no member holds.");
        }
        _diag = new double[_neq];
        for (int d = 0; d < nd; d++) if (_eq[d] >= 0) _diag[_eq[d]] = diag[d];
    }

    /// <summary>
    /// Local DOFs 0 to 5 map to node N1, 6 to 11 to node N2.
    /// </summary>
    private static int Dof(BeamElement e, int i) => i < 6 ? 6 * e.N1 + i : 6 * e.N2 + i - 6;

    /// <summary>
    /// _map holds, for element k and local entry (i, j), the slot 144k + 12i + j in the value
    /// array, or −1 when the row or column is not free.
    /// </summary>
    private int[] _colPtr = [], _rowIdx = [], _map = [], _perm = [];

    /// <summary>Sparsity pattern of the free equations (every element entry), the slot of each element entry
    /// in it, and one fill-reducing ordering shared by every factorization.</summary>
    private void BuildPattern()
    {
        // With no free equation there is nothing to factorize.
        if (_neq == 0) throw new InvalidOperationException("The structure cannot be solved: it is a mechanism or is not supported (no free degree of freedom).");
        // Only the positions matter here; the values are placeholders.
        var coord = new CoordinateStorage<double>(_neq, _neq, _elements.Count * 144);
        foreach (var e in _elements)
            for (int i = 0; i < 12; i++)
            {
                int ri = _eq[Dof(e, i)];
                if (ri < 0) continue;
                for (int j = 0; j < 12; j++) { int cj = _eq[Dof(e, j)]; if (cj >= 0) coord.At(ri, cj, 1); }
            }
        var a = CSparse.Double.SparseMatrix.OfIndexed(coord);
        _colPtr = (int[])a.ColumnPointers.Clone();
        _rowIdx = (int[])a.RowIndices.Clone();
        _map = new int[_elements.Count * 144];
        for (int k = 0; k < _elements.Count; k++)
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                {
                    int ri = _eq[Dof(_elements[k], i)], cj = _eq[Dof(_elements[k], j)], slot = -1;
                    if (ri >= 0 && cj >= 0)
                        for (int q = _colPtr[cj]; q < _colPtr[cj + 1]; q++) if (_rowIdx[q] == ri) { slot = q; break; }
                    _map[144 * k + 12 * i + j] = slot;
                }
        // The pattern is the same at first and second order, so this ordering is computed once.
        _perm = CSparse.Ordering.AMD.Generate<double>(a, CSparse.ColumnOrdering.MinimumDegreeAtPlusA);
    }

    /// <summary>Values of the global matrix in the pattern: K0, plus the geometric stiffness of the axial
    /// forces n when given.</summary>
    private double[] Assemble(double[]? n)
    {
        var v = new double[_rowIdx.Length];
        for (int k = 0; k < _elements.Count; k++)
        {
            var e = _elements[k];
            double nk = n?[k] ?? 0;
            // For a released element with axial force the condensed stiffness is rebuilt with n
            // inside, since condensation is not linear in n; Kg1g exists only for elements without
            // releases.
            var g = e.HasRelease && nk != 0 ? e.ToGlobal(e.LocalStiffness(nk)) : e.K0g;
            bool geo = !e.HasRelease && nk != 0;
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                {
                    int slot = _map[144 * k + 12 * i + j];
                    if (slot >= 0) v[slot] += geo ? g[i, j] + nk * e.Kg1g[i, j] : g[i, j];
                }
        }
        return v;
    }

    private SparseLDL Factorize(double[] values, string what)
    {
        // Shares _rowIdx and _colPtr; only the values differ from call to call.
        var a = new CSparse.Double.SparseMatrix(_neq, _neq, values, _rowIdx, _colPtr);
        SparseLDL ldl;
        try { ldl = SparseLDL.Create(a, _perm); }
        catch (Exception ex)
        {
            // "first order" selects the mechanism message, any other text names the unstable
            // combination.
            throw new InvalidOperationException(what == "first order"
                ? $"The structure cannot be solved: it is a mechanism or is not supported ({ex.Message})."
                : $"The structure is unstable under the combination {what} (second order: {ex.Message}).", ex);
        }
        CheckPivots(ldl, a, what);
        return ldl;
    }

    // CSparse (4.3) keeps the LDLᵀ pivots private and has no public way to read them; a roundoff-small
    // pivot (a mechanism) is seen only there.
    private static readonly FieldInfo? LdlD = typeof(SparseLDL).GetField("D", BindingFlags.NonPublic | BindingFlags.Instance);
    /// <summary>
    /// The "S" field holds the symbolic analysis; its "q" array, when read, gives the equation
    /// eliminated at each pivot.
    /// </summary>
    private static readonly FieldInfo? LdlS = typeof(SparseLDL).GetField("S", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>A pivot that is not clearly positive means a mechanism (first order) or an instability (second order).
    /// Without the pivots, a Cholesky factorization (public, it fails on a pivot ≤ 0) tells the same for all but
    /// roundoff-small positive pivots; of those, the residual check of Solve meets the loaded ones.</summary>
    private void CheckPivots(SparseLDL ldl, CSparse.Double.SparseMatrix a, string what)
    {
        var fail = new InvalidOperationException(what == "first order"
            ? "The structure cannot be solved: it is a mechanism or is not supported (a stiffness pivot is zero or negative)."
            : $"The structure is unstable under the combination {what}: the axial forces exceed the critical load (second order).");
        // If the pivots cannot be read, a failed Cholesky factorization marks a pivot that is not
        // positive.
        if (LdlD?.GetValue(ldl) is not double[] d)
        {
            try { SparseCholesky.Create(a, _perm); } catch (Exception) { throw fail; }
            return;
        }
        var q = LdlS?.GetValue(ldl) is { } s ? s.GetType().GetField("q")?.GetValue(s) as int[] : null;
        double max = _diag.Max();
        for (int k = 0; k < d.Length && k < _neq; k++)
        {
            // Each pivot is compared with the first-order diagonal of its own equation when q is
            // known, else with the largest one.
            double ref0 = q != null && q.Length >= _neq ? _diag[q[k]] : max;
            // Written as !(d > …) so a NaN pivot also fails.
            if (!(d[k] > 1e-11 * ref0)) throw fail;
        }
    }

    /// <summary>Solves K·u = F for the element load vectors (condensed local), returns the full DOF vector.</summary>
    private double[] Solve(SparseLDL ldl, double[][] localLoads)
    {
        // Element loads go to global axes and are summed on free equations; held DOFs drop out.
        var b = new double[_neq];
        for (int k = 0; k < _elements.Count; k++)
        {
            var fg = _elements[k].ToGlobalVector(localLoads[k]);
            for (int i = 0; i < 12; i++) { int r = _eq[Dof(_elements[k], i)]; if (r >= 0) b[r] += fg[i]; }
        }
        var x = new double[_neq];
        ldl.Solve(b, x);
        var u = new double[6 * _nodes.Count];
        for (int d = 0; d < u.Length; d++) if (_eq[d] >= 0) u[d] = x[_eq[d]];
        // Residual check: a (nearly) singular system gives no usable answer.
        var r2 = (double[])b.Clone();
        for (int k = 0; k < _elements.Count; k++)
        {
            var e = _elements[k]; var g = e.K0g; var ue = e.Gather(u);
            for (int i = 0; i < 12; i++)
            {
                int r = _eq[Dof(e, i)];
                if (r < 0) continue;
                double s = 0;
                for (int j = 0; j < 12; j++) s += g[i, j] * ue[j];
                r2[r] -= s;
            }
        }
        // Max-norm test: with nb = 1000 the residual may reach 1e-3 plus 1e-9.
        double nb = b.Select(Math.Abs).DefaultIfEmpty(0).Max(), nr = r2.Select(Math.Abs).DefaultIfEmpty(0).Max();
        if (u.Any(v => !double.IsFinite(v)) || nr > 1e-6 * nb + 1e-9)
            throw new InvalidOperationException("The structure cannot be solved: it is a mechanism or is not supported (no equilibrium found).");
        return u;
    }

    private double[] NodalReactions(double[][] p)
    {
        var r = new double[6 * _nodes.Count];
        for (int k = 0; k < _elements.Count; k++)
        {
            var e = _elements[k]; var pg = e.ToGlobalVector(p[k]);
            // End forces of every element meeting a held DOF add up to that DOF's reaction.
            for (int i = 0; i < 12; i++) { int d = Dof(e, i); if (_held[d]) r[d] += pg[i]; }
        }
        return r;
    }

    /// <summary>
    /// Linear superposition. Example: factors {G: 1.35, S1: 1.5} give u = 1.35·uG + 1.5·uS1, and
    /// the same for every end force.
    /// </summary>
    private (double[] U, double[][] P) Superpose(Dictionary<(ForceKind, int), double> factors,
        Dictionary<(ForceKind, int), double[]> lcU, Dictionary<(ForceKind, int), double[][]> lcP)
    {
        var u = new double[6 * _nodes.Count];
        var p = _elements.Select(_ => new double[12]).ToArray();
        foreach (var (lc, f) in factors)
        {
            var ul = lcU[lc]; var pl = lcP[lc];
            for (int i = 0; i < u.Length; i++) u[i] += f * ul[i];
            for (int k = 0; k < p.Length; k++) for (int i = 0; i < 12; i++) p[k][i] += f * pl[k][i];
        }
        return (u, p);
    }

    /// <summary>
    /// Second order: the tangent K0 + Kg(N) from the first-order axial forces is factorized once, then
    /// the residual F − K(N)·u is corrected until the displacements settle, N being updated each pass.
    /// </summary>
    private (double[] U, double[][] P) SecondOrder(string name, Dictionary<(ForceKind, int), double> factors, (double[] U, double[][] P) first)
    {
        int ne = _elements.Count;
        var loads = new double[ne][];
        for (int k = 0; k < ne; k++)
        {
            // Combined uncondensed loads; EndForces condenses them for released elements.
            var f = new double[13];
            foreach (var (lc, g) in factors)
                if (_elements[k].Loads.TryGetValue(lc, out var v)) for (int i = 0; i < 13; i++) f[i] += g * v[i];
            loads[k] = f;
        }
        // Starting axial forces from the first-order end forces, tension positive.
        var n = first.P.Select((p0, k) => BeamElement.AxialForce(p0, loads[k])).ToArray();
        // The tangent with these axial forces is factorized once and kept for every pass, even
        // though n changes.
        var ldl = Factorize(Assemble(n), name);
        // Starting from u = 0, the first residual is the load itself.
        var u = new double[6 * _nodes.Count];
        // Reads the current u and n on each call.
        double[][] EndForces() => _elements.Select((e, k) => e.EndForces(e.ToLocal(e.Gather(u)), n[k], loads[k])).ToArray();
        for (int it = 0; it < 100; it++)
        {
            var p = EndForces();
            var b = new double[_neq];
            for (int k = 0; k < ne; k++)
            {
                var e = _elements[k]; var rg = e.ToGlobalVector(p[k]);
                // Since p = K(N)·u − f, minus the summed end forces is the out-of-balance load F −
                // K(N)·u on the free equations.
                for (int i = 0; i < 12; i++) { int r = _eq[Dof(e, i)]; if (r >= 0) b[r] -= rg[i]; }
            }
            var du = new double[_neq];
            ldl.Solve(b, du);
            double umax = 0, dmax = 0;
            for (int d = 0; d < u.Length; d++)
                if (_eq[d] >= 0) { u[d] += du[_eq[d]]; umax = Math.Max(umax, Math.Abs(u[d])); dmax = Math.Max(dmax, Math.Abs(du[_eq[d]])); }
            // A non-finite or huge displacement stops the iteration as divergence.
            if (!double.IsFinite(umax) || umax > 1e6)
                throw new InvalidOperationException($"The structure is unstable under the combination {name} (second order diverges).");
            p = EndForces();
            // Converged when the last correction is below 1e-7 of the largest displacement; the
            // 1e-15 term ends the loop when u stays zero.
            if (dmax <= 1e-7 * umax + 1e-15) return (u, p);
            // Axial forces are updated only for another pass.
            n = p.Select((pk, k) => BeamElement.AxialForce(pk, loads[k])).ToArray();
        }
        // After 100 passes without convergence the combination is reported unstable.
        throw new InvalidOperationException($"The second-order analysis of the combination {name} does not converge (instability).");
    }

    private void WriteMemberResults(FiniteElementMember fm, string name, double[] u, double[][] p, Dictionary<BeamElement, int> index)
    {
        var forces = new Dictionary<double, InternalForces>(fm.AllEpsilons.Count);
        var disp = new Dictionary<double, MemberDisplacement>(fm.AllEpsilons.Count);
        int count = fm.AllEpsilons.Count;
        // element ending at node k / starting at node k
        var ending = new BeamElement?[count]; var starting = new BeamElement?[count];
        // Elements skipped in BuildElements leave gaps, so a node may have no element on one side
        // or on both.
        foreach (var e in fm.Elements) { starting[e.K1] = e; ending[e.K1 + 1] = e; }
        for (int k = 0; k < count; k++)
        {
            double[]? pl = ending[k] is { } el ? p[index[el]] : null, pr = starting[k] is { } er ? p[index[er]] : null;
            var s = new double[6];
            for (int i = 0; i < 6; i++)
            {
                // the end face of the element before (+p) or the start face of the element after (−p), the larger
                double l = pl != null ? pl[6 + i] : 0, r = pr != null ? -pr[i] : 0;
                // At a node the end face of the element before (+p) and the start face of the one
                // after (−p) can differ, for example under a point load; the larger magnitude is
                // kept. Example: l = 10, r = −12 gives −12.
                s[i] = pl == null ? r : pr == null ? l : Math.Abs(r) > Math.Abs(l) ? r : l;
            }
            double eps = fm.AllEpsilons[k].Epsilon;
            forces[eps] = new InternalForces(s[0], s[1], s[2], s[3], s[4], s[5]);
            // The frame of the starting element, else the ending one; a node with neither gets
            // zero local displacements and its global translations.
            var frame = starting[k] ?? ending[k];
            int n = fm.NodeIds[k];
            if (frame == null) { disp[eps] = new MemberDisplacement(0, 0, 0, 0, 0, 0, u[6 * n], u[6 * n + 1], u[6 * n + 2]); continue; }
            var lm = frame.Lambda; int o = 6 * n;
            // Local component r of the translation (b = 0) or rotation (b = 3) of node n.
            double L(int r, int b) => lm[r, 0] * u[o + b] + lm[r, 1] * u[o + b + 1] + lm[r, 2] * u[o + b + 2];
            disp[eps] = new MemberDisplacement(L(0, 0), L(1, 0), L(2, 0), L(0, 3), L(1, 3), L(2, 3), u[o], u[o + 1], u[o + 2]);
        }
        fm.InternalForces[name] = forces;
        fm.Displacements[name] = disp;
    }

    // ---------------------------------------------------------------- EN 1990 combinations

    /// <summary>ψ0 of snow: 0.5 at altitude ≤ 1000 m, else 0.7 (EN 1990 Table A1.1 and French annex; the one
    /// BuildingUse, NormalBatiment, takes these values).</summary>
    private double Psi0Snow => _altitude <= 1000 ? 0.5 : 0.7;
    private const double Psi0Wind = 0.6;

    /// <summary>
    /// ULS 6.10 (γG 1.35, or 1.0 when the variable actions lift, γQ 1.5), accidental 6.11 (G + Ad, ψ2 = 0 for
    /// snow below 1000 m and for wind) and SLS characteristic; one snow case and one wind case at a time.
    /// </summary>
    private void BuildCombinations()
    {
        var g = _loadCases.Where(l => l.Kind == ForceKind.Permanent).ToList();
        var snow = _loadCases.Where(l => l.Kind == ForceKind.Snow).ToList();
        var acc = _loadCases.Where(l => l.Kind == ForceKind.SnowAccidental).ToList();
        var wind = _loadCases.Where(l => l.Kind == ForceKind.Wind).ToList();
        // vertical resultant of each load case (sum of the nodal loads along Z)
        var lift = new Dictionary<(ForceKind, int), double>();
        foreach (var lc in _loadCases)
            lift[lc] = _elements.Sum(e => e.Loads.TryGetValue(lc, out var f) ? e.ToGlobalVector(f)[2] + e.ToGlobalVector(f)[8] : 0);
        double ps = Psi0Snow, pw = Psi0Wind;

        void Add(List<string> list, string prefix, params ((ForceKind, int) Lc, double F, string Label)[] terms)
        {
            var f = new Dictionary<(ForceKind, int), double>();
            var parts = new List<string>();
            // Factors of the same case add; unlabelled terms, the permanent cases after the first,
            // do not appear in the name.
            foreach (var (lc, fac, label) in terms) { f[lc] = f.GetValueOrDefault(lc) + fac; if (label != "") parts.Add(label); }
            // No terms, e.g. G with no permanent case, adds nothing.
            if (f.Count == 0) return;
            // Example name: "ULS 1.35G+1.5S1".
            string name = $"{prefix} {string.Join("+", parts)}";
            // A name already built is not added again; the first one is kept.
            if (_combinations.ContainsKey(name)) return;
            _combinations[name] = f;
            list.Add(name);
        }
        ((ForceKind, int), double, string)[] G(double gamma) =>
            g.Select((l, i) => (l, gamma, i == 0 ? $"{F(gamma)}G" : "")).ToArray();
        ((ForceKind, int), double, string) Q(double gamma, (ForceKind, int) l, string sym) => (l, gamma, $"{F(gamma)}{sym}{l.Item2}");
        // If the weighted vertical resultant of the variable terms is upward the permanent factor
        // is 1.0. Example: wind lift of +20 at factor 1.5 gives 30 > 0, so 1.0.
        double GammaG(params ((ForceKind, int), double)[] variable) => variable.Sum(v => v.Item2 * lift[v.Item1]) > 0 ? 1.0 : 1.35;

        // Permanent actions alone at 1.35.
        Add(_uls, "ULS", G(1.35));
        foreach (var s in snow)
        {
            // Snow leading, then with each wind case accompanying at 1.5·ψ0.
            Add(_uls, "ULS", [.. G(GammaG((s, 1.5))), Q(1.5, s, "S")]);
            foreach (var w in wind)
                Add(_uls, "ULS", [.. G(GammaG((s, 1.5), (w, 1.5 * pw))), Q(1.5, s, "S"), Q(1.5 * pw, w, "W")]);
        }
        foreach (var w in wind)
        {
            // Wind leading, then with each snow case accompanying at 1.5·ψ0 of snow.
            Add(_uls, "ULS", [.. G(GammaG((w, 1.5))), Q(1.5, w, "W")]);
            foreach (var s in snow)
                Add(_uls, "ULS", [.. G(GammaG((w, 1.5), (s, 1.5 * ps))), Q(1.5, w, "W"), Q(1.5 * ps, s, "S")]);
        }
        // Each accidental snow case with G at 1.0 and no other variable action.
        foreach (var a in acc) Add(_acc, "ACC", [.. G(1.0), Q(1.0, a, "Ad")]);
        // SLS characteristic: G alone, then each leading action with the other at its ψ0.
        Add(_sls, "SLS", G(1.0));
        foreach (var s in snow)
        {
            Add(_sls, "SLS", [.. G(1.0), Q(1.0, s, "S")]);
            foreach (var w in wind) Add(_sls, "SLS", [.. G(1.0), Q(1.0, s, "S"), Q(pw, w, "W")]);
        }
        foreach (var w in wind)
        {
            Add(_sls, "SLS", [.. G(1.0), Q(1.0, w, "W")]);
            foreach (var s in snow) Add(_sls, "SLS", [.. G(1.0), Q(1.0, w, "W"), Q(ps, s, "S")]);
        }
    }

    /// <summary>
    /// A factor of 1 prints nothing; others print with up to three decimals and a point: 1.35 gives
    /// "1.35", 0.9 gives "0.9".
    /// </summary>
    private static string F(double v) => v == 1 ? "" : v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
}
