namespace Dalrino.Core.Load;

/// <summary>
/// Net pressure coefficients of a canopy plate for the pitch <see cref="Angle"/> (degrees).
/// </summary>
public interface IWindCoefficient
{
    double Angle { get; }
}
