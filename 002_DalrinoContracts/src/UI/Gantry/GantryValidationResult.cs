/*
 * Holds a validation outcome as a flag plus error messages; Valid is one shared instance with no
 * errors.
 */
namespace Dalrino.Contracts.UI.Gantry;

public sealed record GantryValidationResult(bool IsValid, IReadOnlyList<string> Errors)
{
    public static GantryValidationResult Valid { get; } = new(true, []);

    public static GantryValidationResult Invalid(params string[] errors)
    {
        return new GantryValidationResult(false, errors);
    }
}
