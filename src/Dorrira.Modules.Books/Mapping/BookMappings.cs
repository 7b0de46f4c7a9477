/*
 * Converts between BookModel and BookEntity by assigning the same fifteen properties in each
 * direction, so ToEntity and ToModel mirror each other.
 */
using Dorrira.Modules.Books.Models;

namespace Dorrira.Modules.Books.Mapping;

public static class BookMappings
{
    /// <summary>
    /// Any BookEntity property outside these fifteen keeps the default given by new(). A new field
    /// must be added here and in ToModel, or it is lost on a round trip. A null model throws when
    /// model.Id is read.
    /// </summary>
    public static BookEntity ToEntity(this BookModel model)
        => new()
        {
            Id = model.Id,
            Title = model.Title,
            Subtitle = model.Subtitle,
            Volume = model.Volume,
            Author = model.Author,
            Isbn = model.Isbn,
            Year = model.Year,
            Category = model.Category,
            IsBorrowed = model.IsBorrowed,
            BorrowedBy = model.BorrowedBy,
            BorrowedAt = model.BorrowedAt,
            CoverUrl = model.CoverUrl,
            Room = model.Room,
            Shelf = model.Shelf,
            Compartment = model.Compartment
        };

    /// <summary>
    /// Builds a BookModel from the same fifteen entity properties, so a model converted with
    /// ToEntity and then back with ToModel keeps all of them.
    /// </summary>
    public static BookModel ToModel(this BookEntity entity)
        => new()
        {
            Id = entity.Id,
            Title = entity.Title,
            Subtitle = entity.Subtitle,
            Volume = entity.Volume,
            Author = entity.Author,
            Isbn = entity.Isbn,
            Year = entity.Year,
            Category = entity.Category,
            IsBorrowed = entity.IsBorrowed,
            BorrowedBy = entity.BorrowedBy,
            BorrowedAt = entity.BorrowedAt,
            CoverUrl = entity.CoverUrl,
            Room = entity.Room,
            Shelf = entity.Shelf,
            Compartment = entity.Compartment
        };
}
