/*
 * Data access contract for MasterUser records keyed by int id, with email lookup; single lookups
 * return nullable results.
 */
using Dorrira.Core.Auth;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IUserRepository
{
    Task<IEnumerable<MasterUser>> GetAllAsync();
    Task<MasterUser?> GetByIdAsync(int id);
    Task<MasterUser?> GetByEmailAsync(string email);
    Task AddAsync(MasterUser user);
    Task UpdateAsync(MasterUser user);
    Task DeleteAsync(int id);
}
