using Dalrino.Core.StructureDesign.SLS;

namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>Vérifications par combinaison puis par position (ELU et accidentelles dans Uls, ELS dans Sls).</summary>
public sealed class ResultEurocode3Format
{
    public Dictionary<string, Dictionary<double, SteelSectionVerificationULS>> Uls { get; } = new();
    public Dictionary<string, Dictionary<double, SlsAllVerifications>> Sls { get; } = new();
}
