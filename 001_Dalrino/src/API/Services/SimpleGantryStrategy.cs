/*
 * Assembles the simple-canopy gantry: column, girder and brace parameters in that order, then
 * cleats at the girder's purlin points, all given the input's colour.
 */
using Dalrino.Core;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;
using System.Collections.Generic;
using System.Linq;

namespace Dalrino.API.Services;

public sealed class SimpleGantryStrategy : IGantryStrategy
{
    public GantryType Type => GantryType.SimpleCanopy;

    public List<Dalrino.Core.Services.MemberParameters> Build(IGantryInput input, RoofingInput roofing)
    {
        // The direct cast fails for any other gantry input type, and MembersSections must hold a
        // section for each of the three member types.
        var simple = (SimpleCanopyGantryInput)input;
        var sections = simple.MembersSections;

        double position = roofing.GetXPosition(simple.SpanIndex);
        // Converts degrees to radians; the absolute value makes a negative plate angle build the
        // same geometry.
        double angleRadian = System.Math.Abs(System.Math.PI / 180 * roofing.Plates[0].Angle);

        // Kept in a variable because its purlin points are needed again for the cleats.
        var beamDirector = new SimpleGantryBeam();

        var parameters = new List<Dalrino.Core.Services.MemberParameters>
        {
            new SimpleGantryColumn().Build(simple, position, angleRadian, roofing, sections[GantryMemberType.Column]),
            beamDirector.Build(simple, position, angleRadian, roofing, sections[GantryMemberType.Beam]),
            new SimpleGantryBrace().Build(simple, position, angleRadian, roofing, sections[GantryMemberType.Brace]),
        };

        // Add cleats
        parameters.AddRange(
            CleatDirector.GetCleats(beamDirector.GetPurlinAssemblyPoints(simple, position, angleRadian, roofing), roofing, true)
                .Select(m => new Dalrino.Core.Services.MemberParameters(m, null, null, null)));

        // Runs after the cleats are added, so they get the colour too.
        foreach (var member in parameters)
        {
            member.ColorRgb = ((IStructureInput)input).ColorRgb;
        }

        return parameters;
    }
}
