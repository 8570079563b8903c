/*
 * Assembles the analysis members of one butterfly gantry at a span position: a column, left and
 * right beams, and a brace on each side whose connection type is a brace. It then adds the purlin
 * cleats along both beams. Left members use the first plate's angle and right members the
 * second's, both converted from degrees. The beam objects are kept so that their purlin assembly
 * points can feed the cleat builder. Every resulting member gets the input's colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalrino.Core.Services;
using Dalrino.Core;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;

namespace Dalrino.API.Services
{
    /// <summary>
    /// Stratégie papillon : colonne, poutres gauche et droite, bracons optionnels et échantignoles des pannes.
    /// </summary>
    public sealed class ButterflyGantryStrategy : IGantryStrategy
    {
        public GantryType Type => GantryType.Butterfly;

        public List<MemberParameters> Build(IGantryInput input, RoofingInput roofing)
        {
            // Any other IGantryInput type throws InvalidCastException here.
            var bgInput = (ButterflyCanopyGantryInput)input;
            var sections = bgInput.MembersSections;
            

            double x         = roofing.GetXPosition(bgInput.SpanIndex);
            // Plate angles are stored in degrees, so 180 becomes π.
            double angleLeft  = Math.PI / 180.0 * roofing.Plates[0].Angle;
            double angleRight = Math.PI / 180.0 * roofing.Plates[1].Angle;
   

            var beamleft   = new ButterflyGantryBeamLeft();
            var beamright  = new ButterflyGantryBeamRight();
            var result = new List<MemberParameters>
            {
                new ButterflyGantryColumn().Build(
                    bgInput, x, angleLeft, roofing,
                    sections[GantryMemberType.Column]),

                beamleft.Build(
                    bgInput, x, angleLeft, roofing,
                    sections[GantryMemberType.BeamLeft]),

                beamright.Build(
                    bgInput, x, angleRight, roofing,
                    sections[GantryMemberType.BeamRight]),
            };

            if (bgInput.ConnectionTypeLeft == EndConnectionType.Brace)
                result.Add(new ButterflyGantryBraceLeft().Build(
                    bgInput, x, angleLeft, roofing,
                    sections[GantryMemberType.BraceLeft]));

            if (bgInput.ConnectionTypeRight == EndConnectionType.Brace)
                result.Add(new ButterflyGantryBraceRight().Build(
                    bgInput, x, angleRight, roofing,
                    sections[GantryMemberType.BraceRight]));

            // Cleats carry no section or design data, so the remaining MemberParameters arguments
            // are null.
            result.AddRange(
                CleatDirector.GetCleats(beamleft.GetPurlinAssemblyPoints(bgInput, x, angleLeft, roofing), roofing, true)
                    .Select(b => new MemberParameters(b, null, null, null)));

            result.AddRange(
                CleatDirector.GetCleats(beamright.GetPurlinAssemblyPoints(bgInput, x, angleRight, roofing), roofing, true)
                    .Select(b => new MemberParameters(b, null, null, null)));

            // Colour is applied last so that cleats receive it too.
            foreach (var r in result)
                r.ColorRgb = input.ColorRgb;

            return result;
        }
    }
}
