namespace Dalrino.Core.StructureDesign.Eurocode3;

/// <summary>
/// Limites de flèche d'une barre : Y et Z pour la flèche totale (wmax), Y3 et Z3 pour la flèche
/// due aux seules actions variables (w3), axes locaux de la barre.
/// </summary>
public sealed class SlsMemberContext
{
    public SlsAxisContext? Y { get; set; }
    public SlsAxisContext? Z { get; set; }
    public SlsAxisContext? Y3 { get; set; }
    public SlsAxisContext? Z3 { get; set; }
}
