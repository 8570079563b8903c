/*
 * Turns the roofing input into one or two loaded plates. Build chooses the single-slope or
 * two-slope path from the plate count. Each path computes the four corner points of a plate from
 * total length, slope length, angle and height, then builds a plate carrying snow and wind
 * coefficients derived from that plate's angle. In the two-slope case each snow coefficient also
 * receives the opposite slope's coefficient, plus a flag that is set when both angles are
 * positive.
 */
using System;
using System.Collections.Generic;
using Dalrino.Contracts.UI;
using Dalrino.Core;
using Dalrino.Core.Load;

namespace Dalrino.API.Services;

public class RoofingDirector
{
    /// <summary>
    /// mesh defaults to 0.5 and is passed unchanged to each plate.
    /// </summary>
    public List<LoadingPlate> Build(RoofingInput roofing, SnowCharacteristics snowChar,WindCharacteristics windChar, 
        WindInputQuarters windQuarters, double permanentLoad, double mesh = 0.5)
    {
        // An empty Plates list reaches the single-slope path and throws on Plates[0]. More than
        // two plates go to the two-slope path, which reads only the first two.
        if (roofing.Plates.Count <= 1)
        {
            return GetForces1Slope(roofing, snowChar,windChar,windQuarters,permanentLoad,mesh);
        }
        
        return GetForces2Slope(roofing, snowChar,windChar,windQuarters,permanentLoad,mesh);
    }
    
    private List<LoadingPlate> GetForces1Slope(RoofingInput input, SnowCharacteristics snowChar,
        WindCharacteristics windChar, WindInputQuarters windQuarters, double permanentLoad, double mesh)
    {
        var plate = input.Plates[0];
        var planInput = input;
        var points = GetPoints1Slope(planInput, plate);
        
        var plates = new List<LoadingPlate>
        {
            new LoadingPlate1Slope(points, plate, planInput, 
                mesh, snowChar, 
                new SnowCoefficient(plate.Angle), windChar, new WindCoefficient(windQuarters,plate.Angle), 
                input.FrictionCoefficient, windQuarters, permanentLoad)
        };
        
        return plates;
    }
    
    private List<LoadingPlate> GetForces2Slope(RoofingInput input, SnowCharacteristics snowChar,WindCharacteristics windChar,
        WindInputQuarters windQuarters, double permanentLoad, double mesh)
    {
        var plate1 = input.Plates[0];
        var plate2 = input.Plates[1];
        var planInput = input;
        // True only when both angles are strictly positive. A flat or negative angle on either
        // side makes it false for both plates.
        var isCube = plate1.Angle > 0 && plate2.Angle > 0;
        var pointsLeft = GetPoints2SlopeLeft(planInput, plate1);
        var pointsRight = GetPoints2SlopeRight(planInput, plate2);
        var snowCoefficient1 = new SnowCoefficient(plate1.Angle);
        // Each slope's SnowCoefficient2Slope receives the opposite slope's plain coefficient:
        // plate1 gets snowCoefficient2 and plate2 gets snowCoefficient1.
        var snowCoefficient2 = new SnowCoefficient(plate2.Angle);
        
        // The left plate is built with false as its last argument and the right plate with true,
        // and the list keeps the order left then right.
        var plates = new List<LoadingPlate>
        {
            new LoadingPlate2Slope(pointsLeft, plate1, planInput, 
                mesh, snowChar, 
                new SnowCoefficient2Slope(plate1.Angle,snowCoefficient2,isCube), windChar, new WindCoefficient2Slope(windQuarters,plate1.Angle), 
                input.FrictionCoefficient, windQuarters, permanentLoad,false),
        
            new LoadingPlate2Slope(pointsRight, plate2, planInput, 
                mesh, snowChar, 
                new SnowCoefficient2Slope(plate2.Angle,snowCoefficient1,isCube), windChar,  new WindCoefficient2Slope(windQuarters,plate2.Angle),
                input.FrictionCoefficient, windQuarters, permanentLoad, true)
        };
        
        return plates;
    }

    /// <summary>
    /// Calcule les points du polygone de l'input du plan à partir des données obtenues
    /// </summary>
    /// <param name="mainInput">Input du plan courant</param>
    /// <param name="allRoofing">Toute la toiture d'un plan</param>
    public Point[] GetPoints1Slope(RoofingInput mainInput, PlateInput allRoofing)
    {
        var totalLength = mainInput.GetTotalLength();
        var angleInRad = Dalrino.Contracts.Utils.Calculator.ToRadians(allRoofing.Angle);
        
        return 
        [
            new Point(0, -(allRoofing.Slope - allRoofing.CantileverIntegrationSystemRight) * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + 
                (allRoofing.Slope - allRoofing.CantileverIntegrationSystemRight ) * Math.Sin(angleInRad)),
            new Point(totalLength, -(allRoofing.Slope - allRoofing.CantileverIntegrationSystemRight) * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + 
                (allRoofing.Slope - allRoofing.CantileverIntegrationSystemRight ) * Math.Sin(angleInRad)),
            new Point(totalLength, allRoofing.CantileverIntegrationSystemRight * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight - allRoofing.CantileverIntegrationSystemRight * Math.Sin(angleInRad)),
            new Point(0, allRoofing.CantileverIntegrationSystemRight * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight - allRoofing.CantileverIntegrationSystemRight * Math.Sin(angleInRad))
        ];
    }
    
    public Point[] GetPoints2SlopeLeft(RoofingInput mainInput, PlateInput allRoofing)
    {
        var totalLength = mainInput.GetTotalLength();
        // Negating the angle makes its sine negative, so for a positive angle the outer edge lies
        // below the ridge height h.
        var angleInRad = Dalrino.Contracts.Utils.Calculator.ToRadians(-allRoofing.Angle);
        
        // Example: s = 8 and a = 10° put the outer edge at second coordinate -7.88 and height h -
        // 1.39, while the ridge edge sits at 0 and h.
        return 
        [
            new Point(0, -allRoofing.Slope * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + allRoofing.Slope * Math.Sin(angleInRad)),
            new Point(totalLength, -allRoofing.Slope * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + allRoofing.Slope * Math.Sin(angleInRad)),
            new Point(totalLength, 0, mainInput.ReferenceHeight + mainInput.AddedHeight),
            new Point(0, 0, mainInput.ReferenceHeight + mainInput.AddedHeight)
        ];
    }
    
    public Point[] GetPoints2SlopeRight(RoofingInput mainInput, PlateInput allRoofing)
    {
        var totalLength = mainInput.GetTotalLength();
        var angleInRad = Dalrino.Contracts.Utils.Calculator.ToRadians(-allRoofing.Angle);

        // Mirrors the left plate about the ridge at second coordinate 0, with the same height drop
        // and a positive offset. Corners are listed ridge first, so both plates run toward
        // increasing second coordinate.
        return 
        [
            new Point(0, 0, mainInput.ReferenceHeight + mainInput.AddedHeight),
            new Point(totalLength, 0, mainInput.ReferenceHeight + mainInput.AddedHeight),
            new Point(totalLength, allRoofing.Slope * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + allRoofing.Slope * Math.Sin(angleInRad)),
            new Point(0, allRoofing.Slope * Math.Cos(angleInRad), 
                mainInput.ReferenceHeight + mainInput.AddedHeight + allRoofing.Slope * Math.Sin(angleInRad))
        ];
    }
}
