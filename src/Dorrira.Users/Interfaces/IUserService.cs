/*
 * Defines the asynchronous contract for managing MasterUser accounts by integer id, covering
 * lookup, creation, deletion, activation state, password changes and role assignment.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorrira.Core.Models;
using Dorrira.Core.Auth;


namespace Dorrira.Users.Interfaces
{
    public interface IUserService
    {
        Task<IEnumerable<MasterUser>> GetAllUsersAsync();
        Task<MasterUser?> GetUserByIdAsync(int id);
        Task CreateUserAsync(MasterUser user);
        Task ActivateUserAsync(int id);
        Task DisableUserAsync(int id);
        Task ChangePasswordAsync(int id, string newPassword);
        Task DeleteUserAsync(int id);
        Task UpdateUserAsync(int id, Role role, bool isActive);
    }
}
