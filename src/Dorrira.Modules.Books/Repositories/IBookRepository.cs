/*
 * Sets the asynchronous persistence contract for BookEntity records, which BookMappings converts
 * to and from BookModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorrira.Core.Repositories;

namespace Dorrira.Modules.Books.Repositories;

public interface IBookRepository
{
    Task<List<BookEntity>> GetAllAsync();
    /// <summary>
    /// The nullable return type lets this method report that no entity matched the id.
    /// </summary>
    Task<BookEntity?> GetByIdAsync(Guid id);
    Task<BookEntity?> GetByIsbnAsync(string isbn);
    Task AddAsync(BookEntity entity);
    Task UpdateAsync(BookEntity entity);
    Task DeleteAsync(Guid id);
}
