namespace Dalrino.MatrixCalc;

/// <summary>Three rotation angles: Theta about X, Phi about Y, Psi about Z (units as the caller uses them).</summary>
public readonly record struct Angles(double Theta, double Phi, double Psi);
