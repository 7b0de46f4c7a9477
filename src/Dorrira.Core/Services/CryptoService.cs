/*
 * Implements ICryptoService by delegating to PasswordHasher. Hash and HashPassword are identical,
 * as are Verify and VerifyPassword, so hashes from either pair check with the other.
 */
using Dorrira.Core.Interfaces;
using Dorrira.Core.Security;

namespace Dorrira.Core.Services;

public class CryptoService : ICryptoService
{
    public string Hash(string input) => PasswordHasher.Hash(input);
    public bool Verify(string input, string hash) => PasswordHasher.Verify(input, hash);
    public string HashPassword(string password) => PasswordHasher.Hash(password);
    public bool VerifyPassword(string password, string hash) => PasswordHasher.Verify(password, hash);
}
