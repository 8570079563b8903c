using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Core;

namespace Dalrino.API.Services;

/// <summary>
/// Cleats (échantignoles): one short vertical member per purlin point, from the point on the beam
/// up the cleat gap to the purlin, which LoadingPlatePurlinBuilder lifts by the same gap.
/// </summary>
public static class CleatDirector
{
    /// <summary>
    /// With <paramref name="joined"/> both ends are assembly points, so the cleat joins the beam
    /// and the purlin. A gap of 0 puts the purlins on the beam: no cleat is built.
    /// </summary>
    public static List<Member> GetCleats(List<Point> points, RoofingInput roofing, bool joined)
    {
        double gap = roofing.Contreventement.GapCleat;
        if (gap <= 0)
            return [];
        var section = SteelSection.GetByTypeAndName("Angle", "L 60×60×6");
        var material = SteelMaterial.GetByNameAndStandard("S235", "EN 1993-1-1");
        var director = new MemberDirector();
        var cleats = new List<Member>(points.Count);
        foreach (var p in points)
        {
            var member = new Member();
            director.SetName(member, MemberNames.Default.Cleat());
            director.SetPointsDataLinear(member, p, new Point(p.X, p.Y, p.Z + gap), section, material, false, false);
            if (joined)
            {
                director.AddCharacteristic(member, new AssemblyChar(0));
                director.AddCharacteristic(member, new AssemblyChar(1));
            }
            cleats.Add(member);
        }
        return cleats;
    }
}
