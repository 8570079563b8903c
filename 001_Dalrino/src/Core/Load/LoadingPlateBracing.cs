/*
 * Defines a bracing plate built from a shared two-purlin input with mesh 0.5. After the base
 * constructor runs, its purlin positions are reset to the two ends, 0 and 1.
 */
using Dalrino.Contracts.UI;

namespace Dalrino.Core.Load;

public class LoadingPlateBracing : LoadingPlate
{
    #region Constructors

    public LoadingPlateBracing(Point[] corners, RoofingInput main)
        : base(corners, plate, main, 0.5)
    {
        PurlinsPositions = [0, 1];
    }

    #endregion Constructors

    #region Methods

    public override void AddSnowLoad(
        SnowCharacteristics snowChar,
        SnowCoefficient snowCoef
    ) { }

    public override void AddWindLoad(
        WindCharacteristics windChar,
        IWindCoefficient windCoef,
        double frictionCoef,
        WindInputQuarters windQuarters
    ) { }

    #endregion Methods

    /// <summary>
    /// Static and readonly, so every instance passes this same input to the base constructor.
    /// </summary>
    static readonly PlateInput plate = new() { NumberPurlin = 2, CantileverIntegrationSystemLeft = 0, CantileverIntegrationSystemRight = 0, Slope = 1 };
}
