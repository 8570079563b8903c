/*
 * Turns the loads carried by one or two roof plates into purlin members ready for steel
 * verification. For each plate it looks up the section and material once and merges the lierne and
 * bracing points with the gantry positions. Then, for each purlin position, it rotates every
 * sampled force into the purlin's local frame, adds self-weight, builds the member, and wraps it
 * with a fresh verification context and an SLS context. Build picks the one-slope or two-slope
 * path from the plate count. The two paths run the same per-plate steps and differ only in the
 * slope index stamped on each result.
 */
using Dalrino.Contracts.UI;
using Dalrino.Core;
using Dalrino.Core.FiniteElement.Structure;
using Dalrino.Core.Load;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.MatrixCalc;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.StructureDesign;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;
using System.Linq;

namespace Dalrino.API.Services
{
    public class PurlinDirector
    {
        /// <summary>
        /// At least one plate and one input are required, because with empty lists the single-slope
        /// path throws on plates[0]. Any count above one goes to the two-slope path.
        /// </summary>
        public List<MemberParameters> Build(List<LoadingPlate> plates, List<PurlinInput> purlinInputs,
            double mesh, double epsilonBracing, List<double> spans, double gapCleat = 0)
        {
            if (plates.Count <= 1)
            {
                return GetPurlins(plates[0], purlinInputs[0], mesh, epsilonBracing, spans,gapCleat);
            }
            
            return GetPurlins(plates, purlinInputs, mesh, epsilonBracing, spans,gapCleat);
        }
        
        private static List<MemberParameters> GetPurlins(LoadingPlate plate, PurlinInput purlinInput, double mesh, 
            double epsilonBracing, List<double> spans, double gapCleat = 0)
        {
            var purlins = new List<MemberParameters>();
            // Indexed by purlin index i, so its count must cover PurlinsPositions. Each entry maps
            // a (kind, id) pair to the (position, force) samples along that purlin.
            var forcesByPosition = plate.GetForcesOnPurlin(mesh);
        
            // Matrice de rotation pour le plan
            var r = RotationMatrixClass.SphericalRotation7x7(new Angles(-plate.RotationAngles.Theta, 0, 0));
            // The factory, profile and material are created once per plate and shared by all of
            // its purlins.
            var purlinFactory = new LoadingPlatePurlinBuilder();
            var profile = SteelSection.GetByTypeAndName(purlinInput.PurlinSection.Section.ProfileType, 
                purlinInput.PurlinSection.Section.Name);
            var material = SteelMaterial.GetByNameAndStandard(
                purlinInput.PurlinSection.Material.Name, purlinInput.PurlinSection.Material.Standard);
        
            // Points d'épsilon des lisses
            var epsilonLierneOnPurlin = LierneDirector.GetAllEpsilonLierneOnPurlin(
                plate.GantriesPositions.First(), plate.GantriesPositions.Last(), purlinInput.NumberLiernes,spans);
        
            // Ordonnée avant l'épsilon global 
            var buckling = epsilonLierneOnPurlin.Append(epsilonBracing).Distinct().OrderBy(p => p).ToArray();
        
            // Ordonnée totale de la lisse 
            var bucklingToPurlins = plate.GantriesPositions.Concat(buckling).Distinct().OrderBy(p => p).ToArray();
        
            for (var i = 0; i < plate.PurlinsPositions.Length; i++)
            {
                // Calcul des forces réelles dans le repère local de la lisse
                var loads = new List<Force>();
                foreach (var key in forcesByPosition[i].Keys)
                {
                    var forceKind = key.Item1;
                    var forceId = key.Item2;
                    var forceList = new List<(double, ForceValue)>();
                    foreach (var item in forcesByPosition[i][(forceKind, forceId)])
                    {
                        var position = item.Item1;
                        var initialForceValue = item.Item2;
                        // Each sample keeps its position along the purlin; only its force vector
                        // is rotated.
                        var realCoordinates = RotationMatrixClass.SwitchVectorFromGlobalToLocal(r, initialForceValue.GetVector());
                        // The rotated vector is not passed in order: index 4 becomes the last
                        // constructor argument, and indices 5 and 6 become the fifth and sixth.
                        // This mapping has to follow any change to the vector layout.
                        forceList.Add((position, new ForceValue(realCoordinates[0], realCoordinates[1], realCoordinates[2], 
                            realCoordinates[3], realCoordinates[5], realCoordinates[6], realCoordinates[4])));
                    }
                    // One LocalLinearForce per (kind, id) pair, holding all of that pair's rotated
                    // samples.
                    loads.Add(new LocalLinearForce(forceKind, forceId, forceList));
                }
                // Self-weight is appended after the plate loads for every purlin.
                loads.Add(new OwnWeight());
        
                // Construction de la lisse
                var purlin = purlinFactory.Create(plate, plate.PurlinsPositions[i],
                    loads, profile, material, epsilonLierneOnPurlin, epsilonBracing, -1, gapCleat, purlinInput.Overlaps);
        
                // Construction détaillée (flambement, déversement,...)
                var mLength = purlin.GetMemberLength();
                // A new context is made for each purlin, with all buckling intervals empty and
                // interaction instability set to AnnexB.
                var ctx = new SteelVerificationMemberContext
                {
                    BucklingY = new(), BucklingZ = new(),
                    BucklingTorsion = new(), LateralBucklingUp = new(),
                    LateralBucklingDown = new(),
                    IsStabilisingForce = StabilisingForceType.Neutral,
                    LateralBucklingType = LateralBucklingType.Default,
                    interactionInstabilityType = InteractionInstabilitiesType.AnnexB
                };
                // The SLS context uses the merged points, the gantries as supports and the built
                // member's length. The last argument is false here, whereas MemberParameterBuilder
                // passes true.
                var slsCtx = GantryBuckling.BuildBeamSlsContext(bucklingToPurlins, plate.GantriesPositions, mLength, false);
                // Single-slope purlins always get slope index 0.
                purlins.Add(new MemberParameters(purlin, ctx, slsCtx, GantryMemberType.Purlin)
                {ColorRgb = purlinInput.ColorRgb, PurlinVersantIndex = 0});
            }
            
            return purlins;
        }
        
        /// <summary>
        /// Repeats the single-slope steps for each of two slopes, so a change to the per-purlin
        /// logic has to be made in both methods.
        /// </summary>
        private static List<MemberParameters> GetPurlins(List<LoadingPlate> plates, List<PurlinInput> purlinInputs, double mesh, 
            double epsilonBracing, List<double> spans, double gapCleat = 0)
        {
            var purlins = new List<MemberParameters>();
            // Only the first two plates and inputs are read. Both lists need at least two entries,
            // and any further entries are ignored.
            for (var j = 0; j < 2; j++)
            {
                var plate = plates[j];
                var purlinInput = purlinInputs[j];
                var forcesByPosition = plate.GetForcesOnPurlin(mesh);
        
                // Matrice de rotation pour le plan
                var r = RotationMatrixClass.SphericalRotation7x7(new Angles(-plate.RotationAngles.Theta, 0, 0));
                var purlinFactory = new LoadingPlatePurlinBuilder();
                var profile = SteelSection.GetByTypeAndName(purlinInput.PurlinSection.Section.ProfileType, 
                    purlinInput.PurlinSection.Section.Name);
                var material = SteelMaterial.GetByNameAndStandard(
                    purlinInput.PurlinSection.Material.Name, purlinInput.PurlinSection.Material.Standard);
        
                // Points d'épsilon des lisses
                var epsilonLierneOnPurlin = LierneDirector.GetAllEpsilonLierneOnPurlin(
                    plate.GantriesPositions.First(), plate.GantriesPositions.Last(), purlinInput.NumberLiernes,spans);
        
                // Ordonnée avant l'épsilon global 
                var buckling = epsilonLierneOnPurlin.Append(epsilonBracing).Distinct().OrderBy(p => p).ToArray();
        
                // Ordonnée totale de la lisse 
                var bucklingToPurlins = plate.GantriesPositions.Concat(buckling).Distinct().OrderBy(p => p).ToArray();
        
                for (var i = 0; i < plate.PurlinsPositions.Length; i++)
                {
                    // Calcul des forces réelles dans le repère local de la lisse
                    var loads = new List<Force>();
                    foreach (var key in forcesByPosition[i].Keys)
                    {
                        var forceKind = key.Item1;
                        var forceId = key.Item2;
                        var forceList = new List<(double, ForceValue)>();
                        foreach (var item in forcesByPosition[i][(forceKind, forceId)])
                        {
                            var position = item.Item1;
                            var initialForceValue = item.Item2;
                            var realCoordinates = RotationMatrixClass.SwitchVectorFromGlobalToLocal(r, initialForceValue.GetVector());
                            forceList.Add((position, new ForceValue(realCoordinates[0], realCoordinates[1], realCoordinates[2], 
                                realCoordinates[3], realCoordinates[5], realCoordinates[6], realCoordinates[4])));
                        }
                        loads.Add(new LocalLinearForce(forceKind, forceId, forceList));
                    }
                    loads.Add(new OwnWeight());
        
                    // Construction de la lisse
                    var purlin = purlinFactory.Create(plate, plate.PurlinsPositions[i],
                        loads, profile, material, epsilonLierneOnPurlin, epsilonBracing, -1, gapCleat, purlinInput.Overlaps);
        
                    // Construction détaillée (flambement, déversement,...)
                    var mLength = purlin.GetMemberLength();
                    var ctx = new SteelVerificationMemberContext
                    {
                        BucklingY = new(), BucklingZ = new(),
                        BucklingTorsion = new(), LateralBucklingUp = new(),
                        LateralBucklingDown = new(),
                        IsStabilisingForce = StabilisingForceType.Neutral,
                        LateralBucklingType = LateralBucklingType.Default,
                        interactionInstabilityType = InteractionInstabilitiesType.AnnexB
                    };
                    var slsCtx = GantryBuckling.BuildBeamSlsContext(bucklingToPurlins, plate.GantriesPositions, mLength, false);
                    // Slope index j is 0 for the first plate and 1 for the second, so purlins from
                    // both slopes can be told apart in the single returned list.
                    purlins.Add(new MemberParameters(purlin, ctx, slsCtx, GantryMemberType.Purlin)
                        {ColorRgb = purlinInput.ColorRgb, PurlinVersantIndex = j});
                }
            }
        
            return purlins;
        }
    }
}
