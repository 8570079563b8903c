namespace Dalrino.Core.Load;

/// <summary>
/// Net pressure coefficients of a canopy plate: <see cref="WindCoefficient"/> (single slope) or
/// <see cref="WindCoefficient2Slope"/> (one slope of two); each loading plate casts to its own.
/// </summary>
public interface IWindCoefficient
{
}
