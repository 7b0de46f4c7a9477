/*
 * Manages users by loading MasterUser records through the repository, changing them and writing
 * them back, then logging each change under the "User" category. Read methods return repository
 * results directly. Methods that change an existing user first fetch it by id and return quietly
 * when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorrira.Core.Interfaces;
using Dorrira.Core.Models;
using Dorrira.Core.Auth;
using Dorrira.Core.Security;
using Dorrira.Users.Interfaces;

namespace Dorrira.Users.Services
{
    public class UserService : IUserService
    {
        private readonly IUserRepository _repo;
        private readonly ICryptoService _crypto;
        /// <summary>
        /// Receives one info entry after each completed change.
        /// </summary>
        private readonly ILoggingService _log;

        public UserService(IUserRepository repo, ICryptoService crypto, ILoggingService log)
        {
            _repo = repo;
            _crypto = crypto;
            _log = log;
        }
        public async Task<IEnumerable<MasterUser>> GetAllUsersAsync()
        {
            return await _repo.GetAllAsync();
        }
        public async Task<MasterUser?> GetUserByIdAsync(int id)
        {
            // May be null, so callers must handle a missing user.
            return await _repo.GetByIdAsync(id);
        }
        public async Task CreateUserAsync(MasterUser user)
        {
            // A failed insert throws here, before any log entry is written.
            await _repo.AddAsync(user);
            _log.LogInfo("User", $"Benutzer erstellt: {user.Email}");
        }
        public async Task ActivateUserAsync(int id)
        {
            var user = await _repo.GetByIdAsync(id);
            // An unknown id ends the call with no update, no log and no exception.
            if (user == null) return;

            // Only the active flag changes; the whole loaded user is then written back.
            user.IsActive = true;
            await _repo.UpdateAsync(user);
            _log.LogInfo("User", $"Benutzer aktiviert: {user.Email}");
        }
        public async Task DisableUserAsync(int id)
        {
            var user = await _repo.GetByIdAsync(id);
            if (user == null) return;

            user.IsActive = false;
            await _repo.UpdateAsync(user);
            _log.LogInfo("User", $"Benutzer deaktiviert: {user.Email}");
        }
        public async Task ChangePasswordAsync(int id, string newPassword)
        {
            var user = await _repo.GetByIdAsync(id);
            if (user == null) return;

            // Only the hash is stored on the user; the plain password is not kept.
            user.PasswordHash = PasswordHasher.Hash(newPassword);
            await _repo.UpdateAsync(user);
            _log.LogInfo("User", $"Passwort geändert: {user.Email}");
        }
        public async Task DeleteUserAsync(int id)
        {
            // Existence is not checked first. The log records the id because no user is loaded.
            await _repo.DeleteAsync(id);
            _log.LogInfo("User", $"Benutzer gelöscht: {id}");
        }
        public async Task UpdateUserAsync(int id, Role role, bool isActive)
        {
            var user = await _repo.GetByIdAsync(id);
            if (user == null) return;

            // Role and active flag are set together and saved in one UpdateAsync call.
            user.Role = role;
            user.IsActive = isActive;

            await _repo.UpdateAsync(user);
            _log.LogInfo("User", $"Benutzer aktualisiert: {user.Email}");
        }

    }
}
