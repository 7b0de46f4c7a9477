/*
 * Tests UserService built over a UserRepository on a started core, checking each operation through
 * login results from the auth service or by listing the users again. Each test seeds one extra
 * User-role account with a known password through WithUserAsync and works on it. The expected
 * lists assume the started core contains only the admin account beforehand.
 */
using Dorrira.Core;
using Dorrira.Core.Auth;
using Dorrira.Core.Models;
using Dorrira.Core.Repositories;
using Dorrira.Core.Security;
using Dorrira.Users.Services;

namespace Dorrira.Tests;

public class UsersTests
{
    // UserService, wie ServiceRegistration ihn zusammensetzt
    internal static UserService NewService(CoreServices core) => new(new UserRepository(core), core.Crypto, core.LogService);

    /// <summary>
    /// The object passed to CreateUserAsync has no Id set, so the stored record is read back from
    /// the list to get one for the tests.
    /// </summary>
    private static async Task<(CoreServices, UserService, MasterUser)> WithUserAsync()
    {
        var core = await TestDb.StartedCoreAsync();
        var service = NewService(core);
        // The hash is made here, so CreateUserAsync receives an already hashed password.
        await service.CreateUserAsync(new MasterUser { Email = "leser@bib.de", PasswordHash = PasswordHasher.Hash("alt"), Role = Role.User, IsActive = true });
        var user = (await service.GetAllUsersAsync()).Single(u => u.Email == "leser@bib.de");
        return (core, service, user);
    }

    [Fact]
    public async Task CreatedUserIsListedAndCanLogIn()
    {
        var (core, service, user) = await WithUserAsync();

        // Order matters: admin comes before the new account in the listing.
        Assert.Equal(new[] { "admin", "leser@bib.de" }, (await service.GetAllUsersAsync()).Select(u => u.Email));
        Assert.NotEqual("alt", user.PasswordHash);
        Assert.True((await core.AuthService.LoginAsync("leser@bib.de", "alt")).IsSuccess);
    }

    [Fact]
    public async Task DisableStopsTheLoginAndActivateAllowsItAgain()
    {
        var (core, service, user) = await WithUserAsync();

        await service.DisableUserAsync(user.Id);
        // A deactivated account is refused with its own message, distinct from the wrong-password
        // message.
        Assert.Equal("Benutzer ist deaktiviert.", (await core.AuthService.LoginAsync("leser@bib.de", "alt")).Error);

        await service.ActivateUserAsync(user.Id);
        Assert.True((await core.AuthService.LoginAsync("leser@bib.de", "alt")).IsSuccess);
    }

    [Fact]
    public async Task ChangedPasswordReplacesTheOldOne()
    {
        var (core, service, user) = await WithUserAsync();

        await service.ChangePasswordAsync(user.Id, "neu");

        Assert.True((await core.AuthService.LoginAsync("leser@bib.de", "neu")).IsSuccess);
        // The old password must now fail with the wrong-password message, proving the stored hash
        // was replaced.
        Assert.Equal("Falsches Passwort.", (await core.AuthService.LoginAsync("leser@bib.de", "alt")).Error);
    }

    [Fact]
    public async Task UpdateChangesRoleAndActiveFlagAndDeleteRemoves()
    {
        var (_, service, user) = await WithUserAsync();

        // Role and the active flag are written together in one call.
        await service.UpdateUserAsync(user.Id, Role.Admin, false);
        var updated = (await service.GetUserByIdAsync(user.Id))!;
        Assert.Equal((Role.Admin, false), (updated.Role, updated.IsActive));

        await service.DeleteUserAsync(user.Id);
        Assert.Null(await service.GetUserByIdAsync(user.Id));
        Assert.Equal("admin", Assert.Single(await service.GetAllUsersAsync()).Email);
    }

    [Fact]
    public async Task UnknownIdChangesNothing()
    {
        var (_, service, user) = await WithUserAsync();
        // Snapshots the users as value tuples, so the comparison covers each listed field by value
        // and not by object identity.
        var before = (await service.GetAllUsersAsync()).Select(u => (u.Id, u.Email, u.PasswordHash, u.Role, u.IsActive)).ToList();

        // Assumes 999 matches no account, so each call must return without throwing and leave
        // every row as it was.
        await service.DisableUserAsync(999);
        await service.ChangePasswordAsync(999, "x");
        await service.UpdateUserAsync(999, Role.RootAdmin, false);
        await service.DeleteUserAsync(999);

        Assert.Equal(before, (await service.GetAllUsersAsync()).Select(u => (u.Id, u.Email, u.PasswordHash, u.Role, u.IsActive)));
    }
}
