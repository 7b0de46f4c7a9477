/*
 * Holds one books row as Dapper reads it; snake_case columns such as is_borrowed map to these
 * properties because MySqlConnectorService turns on underscore matching. Id is a Guid kept in the
 * CHAR(36) id column, and Room, Shelf and Compartment give the book's place.
 */
using System;

// Datenbank-Zeile der Tabelle "books"
public class BookEntity
{
    public Guid Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Subtitle { get; set; } = string.Empty;
    public int Volume { get; set; }
    public string Author { get; set; } = string.Empty;
    public string Isbn { get; set; } = string.Empty;
    public int Year { get; set; }
    public string Category { get; set; } = string.Empty;
    public bool IsBorrowed { get; set; }
    public string? BorrowedBy { get; set; }
    public DateTime? BorrowedAt { get; set; }
    public string? CoverUrl { get; set; }
    public string Room { get; set; } = string.Empty;
    public string Shelf { get; set; } = string.Empty;
    public string Compartment { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
}
