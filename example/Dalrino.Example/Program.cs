// Start of Dalrino: loads a computation case and runs one job on it.
// usage: dotnet run --project example/Dalrino.Example -- <case.json> [evaluate|design|validate] [excluded-name-prefix]
using System.Text.Json;
using Dalrino.API.Serialization;
using Dalrino.API.Services;
using Dalrino.Contracts.Interfaces;
using Dalrino.Contracts.SectionParameter;
using Dalrino.Contracts.UI;
using Dalrino.Contracts.UI.Gantry;

// Exit codes are 2 for usage errors (no case file or an unknown mode), 1 for an unreadable case, 3
// for an input with validation messages and 0 otherwise.
if (args.Length == 0)
{
    Console.Error.WriteLine("usage: Dalrino.Example <case.json> [evaluate|design|validate] [excluded-name-prefix]");
    return 2;
}

StructureEvaluationInputUI input;
try
{
    // Only the four exception types in the filter below become exit code 1; any other failure of
    // Load propagates.
    input = ComputationCaseSerializer.Load(args[0]);
}
catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException or NotSupportedException)
{
    // Keeps the text before the first line break so the error stays on one console line.
    Console.Error.WriteLine($"Cannot read case '{args[0]}': {e.Message.Split('\n')[0]}");
    return 1;
}

// Without a second argument the case is evaluated. The switch compares the mode case-sensitively.
var mode = args.Length > 1 ? args[1] : "evaluate";
var service = StructureEvaluationService.CreateDefault();
// The snow altitude is passed both to the design loop and to the verification of an evaluation.
double altitude = input.SnowInput.altitude;

switch (mode)
{
    case "validate":
        var messages = GantryInputValidator.ValidateAll(input.GantryCollection, input.Roofing);
        if (messages.Count == 0) Console.WriteLine("The input is valid.");
        foreach (var message in messages) Console.WriteLine(message);
        return messages.Count == 0 ? 0 : 3;

    case "design":
        string? prefix = args.Length > 2 ? args[2] : null;
        // Runs before DesignAndVerify so that the design sees the exclusions. With no prefix the
        // predicate is false for every section. The J6 test shows the list is replaced by the
        // matching names, not extended.
        await StructureEvaluationService.InitializeExcludedSectionsAsync(input.ProjectSettings, new CatalogueRepository(),
            s => prefix != null && s.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        var design = service.DesignAndVerify(input, altitude);
        Console.WriteLine($"Design rounds: {design.Rounds}, excluded sections: {input.ProjectSettings.ExcludedSections.Count}");
        PrintMembers(design.GantryMembers);
        return 0;

    case "evaluate":
        var result = service.Calculate(input);
        Console.WriteLine($"Snow sk = {result.SnowChar.CharacteristicSnow:F0} Pa (+{result.SnowChar.AltitudeAddedSnow:F0} Pa altitude), sAd = {result.SnowChar.AccidentelSnow:F0} Pa");
        var wind = result.WindChar;
        Console.WriteLine($"Wind qp(z) right/left/side = {wind.WindCharRight.PeakPressure:F0}/{wind.WindCharLeft.PeakPressure:F0}/{wind.WindCharSideRight.PeakPressure:F0} Pa");
        Console.WriteLine($"Members: {result.GantryMembers.Count}");
        var (members, _) = service.ResolveAndVerify(result, altitude, mesh: input.ProjectSettings.Mesh);
        PrintMembers(members);
        return 0;

    default:
        Console.Error.WriteLine($"Unknown mode '{mode}': use evaluate, design or validate.");
        return 2;
}

static void PrintMembers(IEnumerable<GantryVerificationMember> members)
{
    // Skips members without a member type or with a negative gantry index, the same filter the
    // design tests use for designed members.
    foreach (var m in members.Where(m => m.MemberType != null && m.GantryIndex >= 0))
    {
        var uls = m.GetGoverningUlsVerification();
        var sls = m.GetGoverningSlsVerification();
        Console.WriteLine($"{m.Name,-24} {m.Member.PointsData[0].Geometry.Name,-14} ULS {uls.Ratio,6:F3} ({uls.Criterion})  SLS {sls.Ratio,6:F3}");
    }
}

/// <summary>The caller's repository: the section catalogue shipped with the library.</summary>
sealed class CatalogueRepository : ISteelRepository
{
    /// <summary>
    /// Reads the CSV synchronously and returns an already completed task.
    /// </summary>
    public Task<IReadOnlyList<SteelSection>> GetAllSectionsAsync()
        => Task.FromResult(SteelSection.LoadFromCsv(SteelSection.CsvPath));
}
