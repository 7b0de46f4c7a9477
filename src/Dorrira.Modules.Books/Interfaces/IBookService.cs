/*
 * Sets the asynchronous contract for book operations over BookModel: listing, fetching by id or
 * ISBN, adding, updating, deleting, recording history and looking up external book info.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorrira.Modules.Books.Models;
using Dorrira.Modules.Books.Services;

namespace Dorrira.Modules.Books.Interfaces
{
    public interface IBookService
    {
        Task<List<BookModel>> GetAllAsync();
        Task<BookModel> GetByIdAsync(Guid id);
        Task<BookModel> GetByIsbnAsync(string isbn);
        Task AddAsync(BookModel book);
        Task UpdateAsync(BookModel book);
        Task DeleteAsync(Guid id);
        /// <summary>
        /// The book id here is a string, unlike the Guid used by the other members.
        /// </summary>
        Task AddHistoryAsync(string bookId, string action, string performedBy);
        Task<BookInfo> LookupBookByIsbnAsync(string isbn);
    }
}
