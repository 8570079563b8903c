using Dalrino.Contracts.SectionParameter;

namespace Dalrino.Contracts.Interfaces;

/// <summary>Source of the steel sections offered to the user (e.g. a database or the CSV catalogue).</summary>
public interface ISteelRepository
{
    Task<IReadOnlyList<SteelSection>> GetAllSectionsAsync();
}
