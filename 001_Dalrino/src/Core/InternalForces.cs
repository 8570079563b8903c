namespace Dalrino.Core;

/// <summary>
/// Stress resultants in the member's local axes (N, N·m) on the section face whose outward normal
/// is +x: N > 0 is tension, Mx is torsion, and σ = N/A + My·z/I_y − Mz·y/I_z (so a sagging beam
/// with z up has My &lt; 0).
/// </summary>
public readonly record struct InternalForces(double N, double Vy, double Vz, double Mx, double My, double Mz);
