/*
 * Holds one book's editable data as a bindable object that raises PropertyChanged whenever a
 * stored value actually changes. Every setter goes through SetField, which compares the old and
 * new values and only assigns and notifies when they differ. Title, Subtitle and Volume also
 * notify DisplayTitle, because that getter is computed from them. Clone builds a separate instance
 * with its own History list, and CopyFrom pushes another instance's content and borrow fields into
 * this one, so a caller can edit a copy and later write it back or drop it.
 */
using Dorrira.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dorrira.Modules.Books.Models
{
    public class BookModel : INotifyPropertyChanged
    {
        private DateTime _createdAt = default;
        private DateTime _updatedAt = default;
        /// <summary>
        /// Each new instance gets a fresh random Id; Clone and the service mapping then overwrite
        /// it by assignment.
        /// </summary>
        private Guid _id = Guid.NewGuid();

        public DateTime CreatedAt { get => _createdAt; set => SetField(ref _createdAt, value); }
        public DateTime UpdatedAt { get => _updatedAt; set => SetField(ref _updatedAt, value); }

        public Guid Id { get => _id; set => SetField(ref _id, value); }

        private string _title = string.Empty;
        /// <summary>
        /// DisplayTitle is notified only on a real change, because SetField returns false when the
        /// new value equals the old one.
        /// </summary>
        public string Title { get => _title; set { if (SetField(ref _title, value)) OnPropertyChanged(nameof(DisplayTitle)); } }

        private string _subtitle = string.Empty;
        public string Subtitle { get => _subtitle; set { if (SetField(ref _subtitle, value)) OnPropertyChanged(nameof(DisplayTitle)); } }

        private int _volume;
        public int Volume { get => _volume; set { if (SetField(ref _volume, value)) OnPropertyChanged(nameof(DisplayTitle)); } }

        private string _author = string.Empty;
        public string Author { get => _author; set => SetField(ref _author, value); }

        private string _isbn = string.Empty;
        public string Isbn { get => _isbn; set => SetField(ref _isbn, value); }

        private int _year;
        public int Year { get => _year; set => SetField(ref _year, value); }

        private string _category = string.Empty;
        public string Category { get => _category; set => SetField(ref _category, value); }

        private bool _isBorrowed;
        public bool IsBorrowed { get => _isBorrowed; set => SetField(ref _isBorrowed, value); }


        /// <summary>
        /// Unlike the other string fields, this one starts as null rather than as an empty string,
        /// and so does CoverUrl.
        /// </summary>
        private string _borrowedBy;
        public string BorrowedBy { get => _borrowedBy; set => SetField(ref _borrowedBy, value); }

        private DateTime? _borrowedAt;
        public DateTime? BorrowedAt { get => _borrowedAt; set => SetField(ref _borrowedAt, value); }

        /// <summary>
        /// The setter notifies only when a different list instance is assigned, so adding or
        /// removing entries on the existing list raises no event.
        /// </summary>
        private List<BookHistoryEntry> _history = new List<BookHistoryEntry>();
        public List<BookHistoryEntry> History { get => _history; set => SetField(ref _history, value); }

        public class BookHistoryEntry
        {
            public DateTime Timestamp { get; set; }
            public string Action { get; set; } = string.Empty;   // z.B. "Ausgeliehen", "Zurückgegeben"
            public string PerformedBy { get; set; } = string.Empty; // optional: wer hat die Aktion durchgeführt
        }

        private string _coverUrl;
        public string CoverUrl { get => _coverUrl; set => SetField(ref _coverUrl, value); }

        private string _room = string.Empty;
        public string Room { get => _room; set => SetField(ref _room, value); }

        private string _shelf = string.Empty;
        public string Shelf { get => _shelf; set => SetField(ref _shelf, value); }

        private string _compartment = string.Empty;
        public string Compartment { get => _compartment; set => SetField(ref _compartment, value); }



        /// <summary>
        /// Joins the non-blank parts with an en dash and leaves out Volume when it is zero or
        /// negative. For example, Title 'Foo', Volume 2 and Subtitle 'Bar' give 'Foo – Band 2 –
        /// Bar', and when every part is blank the result is an empty string.
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                var parts = new List<string>();

                if (!string.IsNullOrWhiteSpace(Title))
                    parts.Add(Title);

                if (Volume > 0)
                    parts.Add($"Band {Volume}");

                if (!string.IsNullOrWhiteSpace(Subtitle))
                    parts.Add(Subtitle);

                return string.Join(" – ", parts);
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        #region Helpers

        /// <summary>
        /// Uses the default equality comparer for T, so strings compare by value and lists by
        /// reference. CallerMemberName fills propertyName with the calling property's name, and the
        /// return value tells the caller whether anything changed.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Clone / Undo

        public BookModel Clone()
        {
            // The clone keeps the same Id. History gets a new list holding the same
            // BookHistoryEntry objects, so an edit to an entry is visible through both instances,
            // while adding or removing entries affects only one of them.
            return new BookModel
            {
                CreatedAt = this.CreatedAt,
                UpdatedAt = this.UpdatedAt,
                Id = this.Id,
                Title = this.Title,
                Subtitle = this.Subtitle,
                Volume = this.Volume,
                Author = this.Author,
                Isbn = this.Isbn,
                Year = this.Year,
                Category = this.Category,
                IsBorrowed = this.IsBorrowed,
                BorrowedBy = this.BorrowedBy,
                BorrowedAt = this.BorrowedAt,
                CoverUrl = this.CoverUrl,
                Room = this.Room,
                Shelf = this.Shelf,
                Compartment = this.Compartment,
                History = new List<BookHistoryEntry>(this.History),
            };
        }

        /// <summary>
        /// Assigns through the setters, so only values that differ raise PropertyChanged. The Id,
        /// CreatedAt, UpdatedAt and History of this instance are left as they are, and a null other
        /// throws NullReferenceException on the first access.
        /// </summary>
        public void CopyFrom(BookModel other)
        {
            Title = other.Title;
            Subtitle = other.Subtitle;
            Volume = other.Volume;
            Author = other.Author;
            Isbn = other.Isbn;
            Year = other.Year;
            Category = other.Category;
            Room = other.Room;
            Shelf = other.Shelf;
            Compartment = other.Compartment;

            CoverUrl = other.CoverUrl;
            IsBorrowed = other.IsBorrowed;
            BorrowedBy = other.BorrowedBy;
            BorrowedAt = other.BorrowedAt;
        }

        #endregion
    }

}
