namespace Dalrino.Contracts.UI;

public sealed class ProjectSettingsUI
{
    /// <summary>
    /// Largest finite-element length, in metres.
    /// </summary>
    public double Mesh { get; set; } = 0.5;

    /// <summary>
    /// Section names the design never picks.
    /// </summary>
    public List<string> ExcludedSections { get; set; } = [];
}
