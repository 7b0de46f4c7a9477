/*
 * Reads and writes rows of the books table through the tenant MySQL connector that CoreServices
 * exposes. Each method issues one SQL statement with named parameters and returns the connector's
 * result. Where a query gives AS aliases, they map snake_case columns onto BookEntity property
 * names. The connector is fetched from the core on every call rather than kept in a field, so each
 * call uses whichever tenant connection the core currently exposes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dorrira.Core;
using Dorrira.Core.Interfaces;

namespace Dorrira.Modules.Books.Repositories
{
    public class BookRepository : IBookRepository
    {
        private IMySqlConnectorService Db => _core.TenantMySql;
        private readonly CoreServices _core;

        public BookRepository(CoreServices core)
        {
            _core = core;
        }

        public async Task<List<BookEntity>> GetAllAsync()
        {
            // Returns every row sorted by title, and aliases such as is_borrowed AS IsBorrowed
            // line column names up with the entity's property names.
            return await Db.QueryAsync<BookEntity>(@"
        SELECT
            id AS Id,
            title AS Title,
            subtitle AS Subtitle,
            volume AS Volume,
            author AS Author,
            isbn AS Isbn,
            year AS Year,
            category AS Category,
            is_borrowed AS IsBorrowed,
            borrowed_by AS BorrowedBy,
            borrowed_at AS BorrowedAt,
            cover_url AS CoverUrl,
            room AS Room,
            shelf AS Shelf,
            compartment AS Compartment,
            created_at AS CreatedAt,
            updated_at AS UpdatedAt
        FROM books
        ORDER BY title");
        }

        /// <summary>
        /// Looks up at most one row by id; the nullable return type stands for a missing row, which
        /// BookService checks for.
        /// </summary>
        public async Task<BookEntity?> GetByIdAsync(Guid id)
        {
            return await Db.QuerySingleAsync<BookEntity>(
                @"
        SELECT
            id,
            title,
            subtitle,
            volume,
            author,
            isbn,
            year,
            category,
            is_borrowed,
            borrowed_by,
            borrowed_at,
            cover_url AS CoverUrl,
            room,
            shelf,
            compartment,
            created_at AS CreatedAt,
            updated_at AS UpdatedAt
        FROM books
        WHERE id = @id
        LIMIT 1",
                new { id }
            );
        }

        /// <summary>
        /// Compares the isbn column for equality, so a differently formatted ISBN, for example one
        /// with hyphens, does not match. LIMIT 1 returns a single row even when several books share
        /// an ISBN.
        /// </summary>
        public async Task<BookEntity?> GetByIsbnAsync(string isbn)
        {
            return await Db.QuerySingleAsync<BookEntity>(
                "SELECT * FROM books WHERE isbn = @isbn LIMIT 1",
                new { isbn }
            );
        }

        /// <summary>
        /// Writes every column, including the id and both timestamps, so the entity must already
        /// carry Id, CreatedAt and UpdatedAt; BookService.AddAsync sets them before calling.
        /// </summary>
        public async Task AddAsync(BookEntity e)
        {
            await Db.ExecuteAsync(@"
            INSERT INTO books
            (id, title, subtitle, volume, author, isbn, year, category,
             is_borrowed, borrowed_by, borrowed_at,
             cover_url, room, shelf, compartment,
             created_at, updated_at)
            VALUES
            (@Id, @Title, @Subtitle, @Volume, @Author, @Isbn, @Year, @Category,
             @IsBorrowed, @BorrowedBy, @BorrowedAt,
             @CoverUrl, @Room, @Shelf, @Compartment,
             @CreatedAt, @UpdatedAt)",
                                  e);
        }

        /// <summary>
        /// Overwrites the content and borrow columns of the row whose id equals e.Id. created_at is
        /// left untouched and updated_at comes from the database clock, so e.UpdatedAt is not
        /// written, and an id with no matching row changes nothing.
        /// </summary>
        public async Task UpdateAsync(BookEntity e)
        {
            await Db.ExecuteAsync(@"
            UPDATE books SET
                title = @Title,
                subtitle = @Subtitle,
                volume = @Volume,
                author = @Author,
                isbn = @Isbn,
                year = @Year,
                category = @Category,
                is_borrowed = @IsBorrowed,
                borrowed_by = @BorrowedBy,
                borrowed_at = @BorrowedAt,
                cover_url = @CoverUrl,
                room = @Room,
                shelf = @Shelf,
                compartment = @Compartment,
                updated_at = CURRENT_TIMESTAMP()
            WHERE id = @Id",
                                  e);
        }

        public async Task DeleteAsync(Guid id)
        {
            // An id with no matching row deletes nothing and raises no error here.
            await Db.ExecuteAsync("DELETE FROM books WHERE id = @id", new { id });
        }
    }

}
