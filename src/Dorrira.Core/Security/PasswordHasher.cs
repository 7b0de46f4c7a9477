/*
 * BCrypt wrappers: each Hash call uses a new random salt, and Verify reads the salt and cost from
 * the stored hash.
 */
namespace Dorrira.Core.Security;

public static class PasswordHasher
{
    public static string Hash(string password) => BCrypt.Net.BCrypt.HashPassword(password);

    public static bool Verify(string password, string hash) => BCrypt.Net.BCrypt.Verify(password, hash);
}
