namespace Dalrino.Core;

/// <summary>Assembly node: members whose assembly points lie within 1e-3 m share one node.</summary>
public class AssemblyChar(double position) : Characteristic(position);
