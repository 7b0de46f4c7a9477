/*
 * Book store contract: books are fetched by ISBN, deleted by Guid id, and history entries take the
 * book id as a string.
 */
using System.Threading.Tasks;

namespace Dorrira.Core.Interfaces;

public interface IBookPersistenceService
{
    Task<List<BookEntity>> GetAllAsync();
    Task<BookEntity?> GetByIsbnAsync(string isbn);
    Task AddAsync(BookEntity book);
    Task UpdateAsync(BookEntity book);
    Task DeleteAsync(Guid id);

    Task AddHistoryAsync(string bookId, string action, string performedBy);
}
