using Dalrino.Core.Load;
using Dalrino.Core.Services;

namespace Dalrino.Core.Evaluation;

/// <summary>
/// Snow and wind characteristics and the coefficients of the roof plates, computed from the
/// input, with the members of the structure (gantries first, then the secondary members).
/// </summary>
public sealed class StructureEvaluation
{
    public StructureEvaluation(StructureEvaluationInput input, IEnumerable<MemberParameters> gantryMembers, ICalcProfiler? profiler = null)
    {
        using (profiler?.Measure("Core.Evaluation.Loads"))
        {
            var plates = input.Roofing.Plates;
            SnowChar = new SnowCharacteristics(input.SnowInput);
            WindChar = new WindCharacteristics(input.WindInput, input.WindInputQuarters);
            WindCoef = new WindCoefficient(input.WindInputQuarters, plates[0].Angle);
            if (plates.Count > 1)
            {
                // Same pairing as RoofingDirector: a ridge when both pitches are positive.
                bool isUsual = plates[0].Angle > 0 && plates[1].Angle > 0;
                WindCoef2Slope = new WindCoefficient2Slope(input.WindInputQuarters, plates[0].Angle);
                SnowCoef = new SnowCoefficient2Slope(plates[0].Angle, new SnowCoefficient(plates[1].Angle), isUsual);
                SnowCoef2 = new SnowCoefficient2Slope(plates[1].Angle, new SnowCoefficient(plates[0].Angle), isUsual);
            }
            else
                SnowCoef = new SnowCoefficient(plates[0].Angle);
        }
        using (profiler?.Measure("Core.Evaluation.Gantries"))
            GantryMembers = gantryMembers.ToList();
    }

    public SnowCharacteristics SnowChar { get; }
    public WindCharacteristics WindChar { get; }
    public WindCoefficient WindCoef { get; }
    public WindCoefficient2Slope? WindCoef2Slope { get; }
    public SnowCoefficient SnowCoef { get; }
    public SnowCoefficient? SnowCoef2 { get; }
    public List<MemberParameters> GantryMembers { get; }
}
