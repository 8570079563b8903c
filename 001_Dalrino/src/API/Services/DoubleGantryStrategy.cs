/*
 * Builds every member of a double-canopy gantry at one span. It reads the position and the slope
 * angle from the roofing. It then builds the column, beam, right brace and left brace, each with
 * the section mapped to its member type. Finally it adds cleats at the beam's purlin assembly
 * points and gives every result the input colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Core;
using Dalrino.Core.Services;

namespace Dalrino.API.Services
{
    /// <summary>Stratégie double canopée - orchestre les membres spécialisés.</summary>
    public sealed class DoubleGantryStrategy : IGantryStrategy
    {
        public GantryType Type => GantryType.DoubleCanopy;

        public List<MemberParameters> Build(IGantryInput input, RoofingInput roofing)
        {
            // Any input that is not a DoubleCanpyGantryInput throws an InvalidCastException here.
            var doubleCanopyInput = (DoubleCanpyGantryInput)input;
            var sections = doubleCanopyInput.MembersSections;

            double xPos = roofing.GetXPosition(doubleCanopyInput.SpanIndex);
            // Converts degrees to radians. Abs makes a negative plate angle give the same geometry
            // as its positive value.
            double angleRad = Math.Abs(Math.PI / 180 * roofing.Plates[0].Angle);

            // The beam is kept in a variable because its purlin assembly points feed the cleats
            // below.
            var beam = new DoubleGantryBeam();

            var members = new List<MemberParameters>
            {
                new DoubleGantryColumn()     .Build(doubleCanopyInput, xPos, angleRad, roofing, sections[GantryMemberType.Column]),
                beam                         .Build(doubleCanopyInput, xPos, angleRad, roofing, sections[GantryMemberType.Beam]),
                new DoubleGantryBraceRight() .Build(doubleCanopyInput, xPos, angleRad, roofing, sections[GantryMemberType.BraceRight]),
                new DoubleGantryBraceLeft()  .Build(doubleCanopyInput, xPos, angleRad, roofing, sections[GantryMemberType.BraceLeft]),
            };

            members.AddRange(CleatDirector.GetCleats(
                beam.GetPurlinAssemblyPoints(doubleCanopyInput, xPos, angleRad, roofing), roofing, true)
                .Select(m => new MemberParameters(m)));

            // This runs after the cleats are added, so they get the colour too.
            foreach (var mp in members)
                mp.ColorRgb = input.ColorRgb;

            return members;
        }
    }
}
