using System.Globalization;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Xunit;

namespace Dalrino.Tests;

public class CatalogueTests
{
    private static void Resolves(MemberSectionInput m)
    {
        var s = SteelSection.GetByTypeAndName(m.Section.ProfileType, m.Section.Name);
        var mat = SteelMaterial.GetByNameAndStandard(m.Material.Name, m.Material.Standard);
        Assert.True(s.A > 0 && s.I_y > 0 && s.Wpl_y > 0, $"{m.Section}");
        Assert.True(mat.F_y >= 235e6 && mat.E == 210e9, $"{m.Material}");
    }

    /// <summary>J10: every section/material written in the code and every default of the inputs resolves.</summary>
    [Fact]
    public void LiteralLookupsAndInputDefaultsResolve()
    {
        // Literal lookups of LoadingPlateWidthMemberBuilder and CroixDeSaintAndreDirector.
        Resolves(new MemberSectionInput(new MaterialItem { Name = "S235", Standard = "EN 1993-1-1" }, new SectionItem { Name = "180", ProfileType = "HEB" }));
        Resolves(new MemberSectionInput(new MaterialItem { Name = "S355", Standard = "EN_10025" }, new SectionItem { Name = "L 60×60×6", ProfileType = "Angle" }));
        Assert.Equal("HEB180", SteelSection.GetByTypeAndName("HEB", "180").Name);

#pragma warning disable CS0618 // PaleeCadreGantryInput is obsolete but still holds defaults
        IGantryInput[] gantries =
        [
            new SimpleCanopyGantryInput(), new DoubleCanpyGantryInput(), new ButterflyCanopyGantryInput(),
            new Building1GantryInput(), new Building2S1GantryInput(), new PaleeCadreGantryInput()
        ];
#pragma warning restore CS0618
        var all = gantries.SelectMany(g => g.MembersSections.Values).ToList();
        ISectionMemberInput[] bracings = [new ContreventementPaleeCadre(), new ContreventementToiture(), new ContreventementCroix()];
        all.AddRange(bracings.SelectMany(b => b.Members.Values));
        var purlin = new PurlinInput();
        all.AddRange([purlin.PurlinSection, purlin.LierneSection, new PlateInput().RoofingBracingSection]);
        Assert.True(all.Count > 20);
        all.ForEach(Resolves);
    }

    [Fact]
    public void MaterialsFollowEn1993Table31()
    {
        // f_y for t ≤ 40 mm; the grade is matched whatever its case.
        Assert.Equal(275e6, SteelMaterial.GetByNameAndStandard("S275", "EN 1993-1-1").F_y);
        var s355 = SteelMaterial.GetByNameAndStandard("s355", "EN1993-1-1");
        Assert.Equal((355e6, 81e9, 7850.0), (s355.F_y, s355.G, s355.Rho));
    }

    /// <summary>CustomIPEGeometry on the IPE 300 plate dimensions gives the table values (and the catalogue row).</summary>
    [Fact]
    public void CustomIPEGeometryMatchesIpe300Table()
    {
        var c = new CustomIPEGeometry().CreateFromDimensions(0.300, 0.150, 0.0107, 0.0071, 0.015);
        var t = SteelSection.GetByTypeAndName("I,H", "IPE300");
        // Tables: A 53.81 cm², Avz 25.68 cm², Iy 8356 cm⁴, Iz 603.8 cm⁴, Wel,y 557.1 cm³, Wpl,y 628.4 cm³, Wpl,z 125.2 cm³.
        (double got, double table, double row)[] v =
        [
            (c.A, 53.81e-4, t.A), (c.A_z, 25.68e-4, t.A_z), (c.I_y, 8356e-8, t.I_y), (c.I_z, 603.8e-8, t.I_z),
            (c.Wel_y, 557.1e-6, t.Wel_y), (c.Wpl_y, 628.4e-6, t.Wpl_y), (c.Wpl_z, 125.2e-6, t.Wpl_z),
        ];
        foreach (var (got, table, row) in v)
        {
            Assert.InRange(got / table, 0.998, 1.002);
            Assert.InRange(row / table, 0.998, 1.002);
        }
        // It = 20.12 cm⁴ from the table (the custom formula differs by < 1 %).
        Assert.InRange(t.I_t / 20.12e-8, 0.998, 1.002);
        Assert.InRange(c.I_t / 20.12e-8, 0.99, 1.01);
        // GetGeometry scales the height only: 0.3·1.2 = 0.36, width unchanged.
        var tall = new CustomIPEGeometry().GetGeometry(t, 0.2);
        Assert.Equal((0.36, 0.15), (Math.Round(tall.H, 6), tall.B));
        Assert.True(tall.I_y > 1.3 * t.I_y);
    }

    [Fact]
    public void RectangularFullSectionHasTextbookProperties()
    {
        var r = new RectangularFullSectionClass { H = 0.2, B = 0.1 };
        // A = bh, Iy = bh³/12, Iz = hb³/12, It = h·b³·(1/3 − 0.21·(b/h)·(1 − b⁴/(12h⁴))).
        Assert.Equal(0.02, r.A, 12);
        Assert.Equal(0.1 * 0.008 / 12, r.I_y, 12);
        Assert.Equal(0.2 * 0.001 / 12, r.I_z, 12);
        Assert.Equal(4.5776e-5, r.I_t, 8);
        Assert.Equal(r.I_t, new RectangularFullSectionClass { H = 0.1, B = 0.2 }.I_t, 15);
    }

    [Fact]
    public void GluedLaminatedReadsShippedFile()
    {
        var gl = GluedLaminatedMaterial.GetByName("gl24h");
        // EN 14080 GL24h: fm 24, ft0 19.2, fc90 2.5 MPa, E0,05 9600, E0,mean 11500, Gg,05 540 MPa, ρmean 420.
        Assert.Equal((24e6, 19.2e6, 2.5e6), (gl.F_mgk, gl.F_t0gk, gl.F_c90gk));
        Assert.Equal((9.6e9, 11.5e9, 540e6, 650e6, 420.0), (gl.E, gl.E_0Avg, gl.G, gl.G_gAvg, gl.Rho));
        Assert.Equal(3, GluedLaminatedMaterial.LoadFromCsv(null).Count);
        Assert.Equal(14.2e9, GluedLaminatedMaterial.GetByName("GL32h").E_0Avg);

        // A dot-decimal file reads the same under a comma-decimal culture.
        string path = Path.Combine(Path.GetTempPath(), "dalrino-gl-" + Guid.NewGuid().ToString("N") + ".csv");
        File.WriteAllText(path, "GL20h,EN 14080,20000000,16000000,500000,20000000,2500000,3500000,1200000,8400000000,7000000000,300000000,250000000,650000000,540000000,65000000,54000000,340.5\n");
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(340.5, GluedLaminatedMaterial.LoadFromCsv(path).Single().Rho);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            File.Delete(path);
        }
    }

    [Fact]
    public void MissingEntriesThrowKeyNotFound()
    {
        Assert.Throws<KeyNotFoundException>(() => SteelSection.GetByTypeAndName("RHS", "HEA200"));
        Assert.Throws<KeyNotFoundException>(() => SteelMaterial.GetByNameAndStandard("S235", "EN 10210"));
        Assert.Throws<KeyNotFoundException>(() => GluedLaminatedMaterial.GetByName("GL40h"));
    }

    [Fact]
    public void EachDesignFamilyHasSeveralCandidates()
    {
        // The design loop offers the sections of the member's ProfileType.
        var all = SteelSection.LoadFromCsv(SteelSection.CsvPath);
        foreach (var type in new[] { "I,H", "RHS", "CHS", "Angle" })
            Assert.True(all.Count(s => s.ProfileType == type) >= 5, type);
        Assert.Equal(all.Count, all.Select(s => s.Name).Distinct().Count());
        // Angles are stored in principal axes: Iu = 36.14, Iv = 9.43 cm⁴ for L 60×60×6.
        var l = SteelSection.GetByTypeAndName("Angle", "L 60×60×6");
        Assert.InRange(l.I_y / 36.14e-8, 0.998, 1.002);
        Assert.InRange(l.I_z / 9.43e-8, 0.995, 1.005);
    }
}
