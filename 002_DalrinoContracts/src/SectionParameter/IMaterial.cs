namespace Dalrino.Contracts.SectionParameter;

/// <summary>Elastic constants of a material, SI units (Pa, kg/m³, 1/K).</summary>
public interface IMaterial
{
    string Name { get; }
    double E { get; }
    double G { get; }
    double Rho { get; }
    double Alpha { get; }

    IMaterial Clone();
}
