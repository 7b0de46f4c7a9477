/*
 * Reads and writes accounts in the users table, always through the master connector, whichever
 * database CoreServices.MySql selects. Dapper maps columns such as password_hash to MasterUser
 * properties and binds @-parameters by name.
 */
using Dorrira.Core.Auth;
using Dorrira.Core.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dorrira.Core.Repositories;

public class UserRepository : IUserRepository
{
    private const string SelectUsers = "SELECT id, email, password_hash, role, is_active FROM users";

    /// <summary>
    /// Resolved on every call, so reconfiguring MasterMySql takes effect without recreating the
    /// repository.
    /// </summary>
    private IMySqlConnectorService Db => _core.MasterMySql;
    private readonly CoreServices _core;

    public UserRepository(CoreServices core)
    {
        _core = core;
    }

    public async Task<IEnumerable<MasterUser>> GetAllAsync()
    {
        return await Db.QueryAsync<MasterUser>(SelectUsers + " ORDER BY email");
    }

    public async Task<MasterUser?> GetByIdAsync(int id)
    {
        return await Db.QuerySingleAsync<MasterUser>(SelectUsers + " WHERE id = @id LIMIT 1", new { id });
    }

    public async Task<MasterUser?> GetByEmailAsync(string email)
    {
        // Null when no row matches.
        return await Db.QuerySingleAsync<MasterUser>(SelectUsers + " WHERE email = @email LIMIT 1", new { email });
    }

    public async Task AddAsync(MasterUser user)
    {
        // The generated id is not read back, so user.Id keeps its value; inserting an email that
        // already exists fails on the UNIQUE column.
        await Db.ExecuteAsync(@"
            INSERT INTO users (email, password_hash, role, is_active)
            VALUES (@Email, @PasswordHash, @Role, @IsActive)", user);
    }

    public async Task UpdateAsync(MasterUser user)
    {
        await Db.ExecuteAsync(@"
            UPDATE users SET
                email = @Email,
                password_hash = @PasswordHash,
                role = @Role,
                is_active = @IsActive
            WHERE id = @Id", user);
    }

    public async Task DeleteAsync(int id)
    {
        await Db.ExecuteAsync("DELETE FROM users WHERE id = @id", new { id });
    }
}
