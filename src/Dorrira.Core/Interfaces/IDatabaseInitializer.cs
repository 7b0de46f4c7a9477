/*
 * Single async entry point for preparing a database before use.
 */
using System.Threading.Tasks;

namespace Dorrira.Core.Interfaces;

public interface IDatabaseInitializer
{
    Task InitializeAsync();
}
