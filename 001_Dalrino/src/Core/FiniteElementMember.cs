using Dalrino.Contracts.Loading;

namespace Dalrino.Core;

/// <summary>
/// The finite-element view of a <see cref="Member"/>: its mesh nodes (AllEpsilons) and, once a
/// structure holding it is computed, its results per combination name and per epsilon.
/// </summary>
public class FiniteElementMember
{
    public FiniteElementMember(Member member) => Member = member;

    public Member Member { get; }
    public double Length => Member.GetMemberLength();

    /// <summary>One entry per mesh node, in increasing epsilon.</summary>
    public List<EpsilonData> AllEpsilons { get; } = [];
    public IReadOnlyList<double> Epsilons => AllEpsilons.ConvertAll(e => e.Epsilon);

    /// <summary>Internal forces (local axes) per combination name, then per epsilon of AllEpsilons.</summary>
    public Dictionary<string, Dictionary<double, InternalForces>> InternalForces { get; } = [];
    /// <summary>Node displacements per combination name, then per epsilon of AllEpsilons.</summary>
    public Dictionary<string, Dictionary<double, MemberDisplacement>> Displacements { get; } = [];

    /// <summary>Names of the ULS (EN 1990 6.10), accidental (6.11) and SLS characteristic combinations.</summary>
    public List<string> UlsCombinations { get; } = [];
    public List<string> AccidentalCombinations { get; } = [];
    public List<string> SlsCombinations { get; } = [];

    /// <summary>The member's supports, in increasing position (the order of the reaction list).</summary>
    internal List<SupportChar> Supports => Member.Characteristics.OfType<SupportChar>().OrderBy(s => s.Position).ToList();

    private FiniteElementStructure? _standalone;

    internal List<BeamElement> Elements { get; } = [];
    /// <summary>Structure node of each AllEpsilons entry.</summary>
    internal int[] NodeIds = [];

    /// <summary>Meshes the member for a structure: a node at 0, 1, every characteristic, point-data and fixed-point
    /// position, then elements no longer than mesh between them.</summary>
    internal void Mesh(double mesh)
    {
        var m = Member;
        if (m.PointsData.Count < 2) throw new InvalidOperationException($"Member '{m.Name}' has fewer than two points.");
        double length = m.GetMemberLength();
        if (!(length > 0)) throw new InvalidOperationException($"Member '{m.Name}' has a zero length.");
        var keys = new List<double> { 0, 1 };
        foreach (var c in m.Characteristics)
        {
            keys.Add(c.Position);
            if (c is HaunchChar h) keys.Add(h.Side);
            if (c is MultiplierChar mu) keys.Add(mu.End);
        }
        keys.AddRange(m.PointsData.Select(p => p.Epsilon));
        keys.AddRange(m.FixedPointsY);
        keys.AddRange(m.FixedPointsZ);
        double tol = Math.Min(1e-6, 1e-5 / length);
        var sorted = keys.Where(k => !double.IsNaN(k)).Select(k => Math.Clamp(k, 0, 1)).OrderBy(k => k).ToList();
        var uniq = new List<double>();
        foreach (var k in sorted) if (uniq.Count == 0 || k - uniq[^1] > tol) uniq.Add(k);
        if (1 - uniq[^1] <= tol) uniq[^1] = 1;
        var eps = new List<double> { 0 };
        for (int i = 1; i < uniq.Count; i++)
        {
            double a = uniq[i - 1], b = uniq[i];
            int n = mesh > 0 ? Math.Max(1, (int)Math.Ceiling((b - a) * length / mesh - 1e-9)) : 1;
            for (int j = 1; j <= n; j++) eps.Add(j == n ? b : a + (b - a) * j / n);
        }
        AllEpsilons.Clear();
        foreach (var e in eps) AllEpsilons.Add(new EpsilonData(e, m.GetPoint(e), m.GetInterpolatedGeometry(e), m.GetInterpolatedMaterial(e)));
        double minStep = Enumerable.Range(1, eps.Count - 1).Min(i => eps[i] - eps[i - 1]);
        m.Offset = 1e-3 * minStep;
    }

    /// <summary>Index in AllEpsilons of the node nearest to eps.</summary>
    internal int NodeIndexOf(double eps)
    {
        int best = 0;
        for (int i = 1; i < AllEpsilons.Count; i++)
            if (Math.Abs(AllEpsilons[i].Epsilon - eps) < Math.Abs(AllEpsilons[best].Epsilon - eps)) best = i;
        return best;
    }

    /// <summary>Meshes and solves the member alone on its own supports (first order); see <see cref="GetSupportReactions"/>.</summary>
    public void Compute(double mesh)
    {
        _standalone = new FiniteElementStructure([this], BuildingUse.NormalBatiment, 0);
        _standalone.Prepare(mesh);
        _standalone.Compute(false);
    }

    /// <summary>After <see cref="Compute(double)"/>: the reactions of each support (order of <see cref="Supports"/>,
    /// global axes, exerted by the support on the member) under the given forces, applied to this member
    /// as one load case. The load a support receives is the opposite.</summary>
    public List<ForceValue> GetSupportReactions(IEnumerable<Force> forces)
    {
        if (_standalone == null) throw new InvalidOperationException("Compute(mesh) must run before GetSupportReactions.");
        return _standalone.SupportReactionsOf(this, _standalone.SolveReactions(this, forces.ToList()));
    }
}
