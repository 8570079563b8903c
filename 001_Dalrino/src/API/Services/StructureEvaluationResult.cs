/*
 * Holds a finished StructureEvaluation together with the permanent load and the roof plate points,
 * and exposes them as one result. The wind, snow and gantry member values are forwarded from the
 * wrapped evaluation.
 */
using Dalrino.Core.Evaluation;
using Dalrino.Core.Load;
using Dalrino.Core.Services;

namespace Dalrino.API.Services
{
    public class StructureEvaluationResult
    {
        private readonly StructureEvaluation _structureEvaluation;
        private readonly PermanentLoad _permanentLoad;
        private readonly Core.Point[][] _roofPlatePoints;

        /// <summary>
        /// These properties read through to the evaluation on every access instead of copying
        /// values at construction.
        /// </summary>
        public WindCharacteristics WindChar => _structureEvaluation.WindChar;
        public SnowCharacteristics SnowChar => _structureEvaluation.SnowChar;
        public WindCoefficient WindCoef => _structureEvaluation.WindCoef;
        public WindCoefficient2Slope WindCoef2Slope => _structureEvaluation.WindCoef2Slope;
        public SnowCoefficient SnowCoef => _structureEvaluation.SnowCoef;
        /// <summary>
        /// SnowCoef2 has the same type as SnowCoef but comes from a separate evaluation member.
        /// </summary>
        public SnowCoefficient SnowCoef2 => _structureEvaluation.SnowCoef2;
        public PermanentLoad PermanentLoad => _permanentLoad;
        public IReadOnlyList<MemberParameters> GantryMembers => _structureEvaluation.GantryMembers;
        public Core.Point[][] RoofPlatePoints => _roofPlatePoints;

        /// <summary>
        /// The arguments are stored as given, without null checks or copying.
        /// </summary>
        public StructureEvaluationResult(StructureEvaluation evaluation,
                                         PermanentLoad permanentLoad,
                                         Core.Point[][] roofPlatePoints)
        {
            _structureEvaluation = evaluation;
            _permanentLoad = permanentLoad;
            _roofPlatePoints = roofPlatePoints;
        }
    }
}
