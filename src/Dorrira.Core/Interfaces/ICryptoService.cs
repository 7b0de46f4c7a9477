/*
 * Hashing contract with separate general and password hash-and-verify pairs.
 */
namespace Dorrira.Core.Interfaces;

public interface ICryptoService
{
    string Hash(string input);
    bool Verify(string input, string hash);
    string HashPassword(string password);
    bool VerifyPassword(string password, string hash);

}
