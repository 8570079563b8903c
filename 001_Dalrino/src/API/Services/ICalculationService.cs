/*
 * Declares contracts for building member parameter lists for gantries. A solver returns a strategy
 * for a GantryType, per-member builders supply the geometry, characteristics and verification
 * contexts of one member, and a reporter receives progress text and values.
 */
using Dalrino.Core;
using Dalrino.Core.Services;
using Dalrino.Core.StructureDesign.Eurocode3;
using Dalrino.Contracts.UI.Contreventement;
using Dalrino.Contracts.UI.Gantry;
using Dalrino.Contracts.UI;

namespace Dalrino.API.Services;

public interface IGantryStrategy
{
    GantryType Type { get; }
    /// <summary>
    /// Returns the member parameters for one gantry input, also using the roofing input passed
    /// alongside it.
    /// </summary>
    List<MemberParameters> Build(IGantryInput input, RoofingInput roofing);
}

public interface IGantryStrategySolver
{
    /// <summary>
    /// Looks up the strategy registered for the given gantry type.
    /// </summary>
    IGantryStrategy Resolve(GantryType type);
}

/// <summary>
/// Contrat d'un builder pour un type de portique et un membre spécifique.
/// </summary>
public interface IGantryMemberBuilder<TInput> where TInput : IGantryInput
{
    GantryMemberType MemberType { get; }
    string GetMemberName(TInput input);
    List<Point> GetPoints(TInput input, double xPos, double angleRad, RoofingInput roofing);
    IEnumerable<Characteristic> GetCharacteristics(TInput input, double angleRad, RoofingInput roofing);
    double[] GetFixedPointsY(TInput input, double angleRad, RoofingInput roofing);
    double[] GetFixedPointsZ(TInput input, double angleRad, RoofingInput roofing);
    SteelVerificationMemberContext GetULSContext(TInput input, double angleRad, RoofingInput roofing, double memberLength);
    SlsMemberContext GetSLSContext(TInput input, double angleRad, RoofingInput roofing, double memberLength);
    /// <summary>
    /// Takes the same input, position, angle and roofing as the other members, plus the chosen
    /// section for this member.
    /// </summary>
    MemberParameters Build(TInput input, double xPos, double angleRad, RoofingInput roofing, MemberSectionInput section);
}

/// <summary>
/// Interface de notification de progression.
/// </summary>
public interface ICalculationProgress
{
    void Report(string statusText, double progress);
}
