using Dalrino.Contracts.Loading;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Core;
using Xunit;
using Xunit.Abstractions;
namespace Dalrino.Tests;
public class ZzFeScratch(ITestOutputHelper o)
{
    [Fact]
    public void Scratch()
    {
        var ipe = new CustomIPEGeometry().CreateFromDimensions(0.3, 0.15, 0.0107, 0.0071, 0.015);
        var mat = new SteelMaterial("S235", "EN 1993-1-1", 235e6, 360e6);
        var d = new MemberDirector();
        var members = new List<Member>();
        int ng = 20, np = 8; double span = 6, W = 12, H = 5;
        for (int g = 0; g < ng; g++)
        {
            double x = g * span;
            foreach (double y in new[] { 0.0, W })
            {
                var c = new Member(); d.SetPointsDataLinear(c, new(x, y, 0), new(x, y, H), ipe, mat, true);
                d.AddCharacteristic(c, new SupportChar(0, new())); d.SetRoll(c, Math.PI / 2); d.AddForce(c, new OwnWeight()); members.Add(c);
            }
            var b = new Member(); d.SetPointsDataLinear(b, new(x, 0, H), new(x, W, H), ipe, mat, true);
            for (int p = 0; p < np; p++) d.AddCharacteristic(b, new AssemblyChar(p / (np - 1.0)));
            d.AddForce(b, new OwnWeight()); members.Add(b);
        }
        for (int p = 0; p < np; p++)
        {
            var pu = new Member(); double y = W * p / (np - 1.0);
            d.SetPointsDataLinear(pu, new(0, y, H), new((ng - 1) * span, y, H), ipe, mat);
            for (int g = 0; g < ng; g++) d.AddCharacteristic(pu, new AssemblyChar(g / (ng - 1.0)));
            d.AddForce(pu, new OwnWeight());
            for (int s = 1; s <= 3; s++) d.AddForce(pu, new GlobalLinearForce(ForceKind.Snow, s, [(0, new(0, 0, -1000 * s, 0, 0, 0, 0)), (1, new(0, 0, -1000, 0, 0, 0, 0))]));
            for (int w = 1; w <= 16; w++) d.AddForce(pu, new LocalLinearForce(ForceKind.Wind, w, [(0, new(0, 100 * (w % 3 - 1), 500 * (w % 2 == 0 ? 1 : -1), 0, 0, 0, 0)), (1, new(0, 0, 300, 0, 0, 0, 0))]));
            members.Add(pu);
        }
        for (int g = 0; g < ng - 1; g++)
            foreach (var (a, bb) in new[] { ((double)g, 0.0), (g + 1.0, 0.0) })
            {
                var br = new Member(); double x0 = g * span, x1 = (g + 1) * span;
                bool first = a == g;
                d.SetPointsDataLinear(br, new(first ? x0 : x1, 0, H), new(first ? x1 : x0, W, H), ipe, mat);
                d.AddCharacteristic(br, new HingeChar(new IsHinged(true, true, true, false), 0, Direction.Positive));
                d.AddCharacteristic(br, new HingeChar(new IsHinged(true, true, true, false), 1, Direction.Negative));
                d.AddCharacteristic(br, new AssemblyChar(0)); d.AddCharacteristic(br, new AssemblyChar(1));
                members.Add(br);
            }
        var sw = System.Diagnostics.Stopwatch.StartNew();
        var st = new FiniteElementStructure(members.Select(m => new FiniteElementMember(m)).ToList(), BuildingUse.NormalBatiment, 200);
        st.Prepare(0.5);
        o.WriteLine($"members {members.Count} nodes {st.NodeCount} prepare {sw.ElapsedMilliseconds} ms"); sw.Restart();
        var prof = new Dalrino.API.Services.CalcProfiler(); st.Compute(false, prof); foreach (var e in prof.Entries) o.WriteLine($"{e.Name} {e.ElapsedMs}");
        o.WriteLine($"combos {st.Combinations.Count} first order {sw.ElapsedMilliseconds} ms"); sw.Restart();
        prof = new Dalrino.API.Services.CalcProfiler(); st.Compute(true, prof); foreach (var e in prof.Entries) o.WriteLine($"{e.Name} {e.ElapsedMs}");
        o.WriteLine($"second order {sw.ElapsedMilliseconds} ms mem {GC.GetTotalMemory(false) / 1e6} MB");
    }
}
