/*
 * Looks up book metadata for an ISBN against Open Library's JSON endpoints and condenses it into a
 * BookInfo. LookupAsync first loads the ISBN record and resolves an author name from that record's
 * first author key. If that yields null and the record has its own key, it loads that edition,
 * takes the edition's first work and resolves that work's first author instead. A blank result
 * becomes 'Unbekannt', and BuildBookInfo splits the title and builds the cover address. Author and
 * work fetches catch HTTP errors locally so the lookup can go on, while any other exception ends
 * it with null.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Dorrira.Core.Interfaces;

namespace Dorrira.Modules.Books.Services
{
    public class OpenLibraryService : IOpenLibraryService
    {
        /// <summary>
        /// One HttpClient per service instance, reused for every request that instance makes.
        /// </summary>
        private readonly HttpClient _http = new HttpClient();
        /// <summary>
        /// Read once when the type is initialized, with the environment variable taking precedence
        /// over the default host. Keys are appended directly to this value, so a trailing slash
        /// would produce a double slash in every URL.
        /// </summary>
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("DORRIRA_OPENLIBRARY_URL") ?? "https://openlibrary.org";
        private readonly ILoggingService _log;

        public OpenLibraryService(ILoggingService log)
        {
            _log = log;
        }

        // ---------------------------------------------------------
        // HAUPTMETHODE: ISBN → BookInfo
        // ---------------------------------------------------------
        public async Task<BookInfo?> LookupAsync(string isbn)
        {
            try
            {
                _log.LogInfo("OpenLibrary", "ISBN-API: Lade Daten für ISBN " + isbn);

                // GetFromJsonAsync throws on a non-success status such as 404, which lands in the
                // catch below; raw is null here only when the body itself is JSON null.
                var raw = await GetBookRawAsync(isbn);
                if (raw == null)
                {
                    _log.LogWarning("OpenLibrary",
                        "ISBN-API: Keine Daten für ISBN " + isbn + " erhalten.");
                    return null;
                }

                // 1) ISBN-API enthält Autor → direkt übernehmen
                string? author = await GetAuthorNameAsync(raw);

                // 2) Kein Autor → klassische 3-Stufen-API
                if (author == null && raw.key != null)
                {
                    _log.LogWarning("OpenLibrary",
                        "ISBN-API: Kein Autor gefunden. Starte 3-Stufen-API.");

                    // Edition → Work
                    _log.LogInfo("OpenLibrary", "Edition-API: Lade Edition " + raw.key);
                    // The edition fetch has no local catch, so a failure here ends the whole
                    // lookup with null instead of falling through to 'Unbekannt'.
                    var edition = await GetEditionAsync(raw.key);

                    // Only the first work is used; a missing or empty works array leaves workKey
                    // null and the author unresolved.
                    string? workKey = edition?.works?.FirstOrDefault()?.key;

                    if (workKey != null)
                    {
                        // Work → Author
                        _log.LogInfo("OpenLibrary", "Work-API: Lade Work " + workKey);
                        author = await GetAuthorFromWorkAsync(workKey);
                    }
                }

                // 3) Wenn immer noch kein Autor → "Unbekannt"
                if (string.IsNullOrWhiteSpace(author))
                {
                    // Blank names also end up here. An author record whose name is empty is not
                    // null, so it skips the edition path above and then becomes 'Unbekannt'.
                    _log.LogWarning("OpenLibrary", "Fallback: Kein Autor gefunden. Setze 'Unbekannt'.");
                    author = "Unbekannt";
                }
                else
                {
                    _log.LogInfo("OpenLibrary", "Autor gefunden: " + author);
                }

                return BuildBookInfo(raw, author);
            }
            catch (Exception ex)
            {
                // Catches anything not handled further down, such as a failed ISBN or edition
                // request or malformed JSON, and turns it into a null result after logging it.
                _log.LogError("OpenLibrary", "LookupAsync Fehler: " + ex.Message);
                return null;
            }
        }
    

        // ---------------------------------------------------------
        // ISBN → RAW JSON
        // ---------------------------------------------------------
        private async Task<OpenLibraryRaw?> GetBookRawAsync(string isbn)
        {
            // For example, ISBN 123 becomes BaseUrl + '/isbn/123.json'.
            string url = $"{BaseUrl}/isbn/{isbn}.json";
            return await _http.GetFromJsonAsync<OpenLibraryRaw>(url);
        }

        // ---------------------------------------------------------
        // Author aus ISBN-JSON holen
        // ---------------------------------------------------------
        private async Task<string?> GetAuthorNameAsync(OpenLibraryRaw raw)
        {
            // Returning null here lets LookupAsync try the edition path when the record has a key.
            if (raw.authors == null || raw.authors.Length == 0)
                return null;

            // Only the first listed author is used; any further authors are ignored.
            string key = raw.authors[0].key;
            return await GetAuthorNameAsync(key);
        }

        // ---------------------------------------------------------
        // Author-Key → Author-JSON
        // ---------------------------------------------------------
        private async Task<string?> GetAuthorNameAsync(string authorKey)
        {
            _log.LogInfo("OpenLibrary", "Author-API: Lade Autor " + authorKey);

            // The key is concatenated as it stands, so a key such as '/authors/A1' yields BaseUrl
            // + '/authors/A1.json'; the key has to carry its own leading slash.
            string url = BaseUrl + authorKey + ".json";
            try
            {
                var author = await _http.GetFromJsonAsync<OpenLibraryAuthor>(url);
                return author?.name;
            }
            catch (HttpRequestException ex)
            {
                // Only HTTP failures are caught here and become null, so the caller can fall back;
                // JSON errors still propagate to the catch in LookupAsync.
                _log.LogWarning("OpenLibrary", "Author-API: " + ex.Message);
                return null;
            }
        }

        // ---------------------------------------------------------
        // Edition → Work
        // ---------------------------------------------------------
        private async Task<OpenLibraryEdition?> GetEditionAsync(string editionKey)
        {
            string url = BaseUrl + editionKey + ".json";
            return await _http.GetFromJsonAsync<OpenLibraryEdition>(url);
        }

        // ---------------------------------------------------------
        // Work → Authors
        // ---------------------------------------------------------
        private async Task<OpenLibraryWork?> GetWorkAsync(string workKey)
        {
            // Builds the URL the same way as the author fetch, so workKey needs its leading slash.
            string url = BaseUrl + workKey + ".json";
            try
            {
                return await _http.GetFromJsonAsync<OpenLibraryWork>(url);
            }
            catch (HttpRequestException ex)
            {
                _log.LogWarning("OpenLibrary", "Work-API: " + ex.Message);
                return null;
            }
        }

        // ---------------------------------------------------------
        // Work → Author → Author-JSON
        // ---------------------------------------------------------
        private async Task<string?> GetAuthorFromWorkAsync(string workKey)
        {
            var work = await GetWorkAsync(workKey);
            // A work with no authors yields null, which LookupAsync then replaces with
            // 'Unbekannt'.
            if (work?.authors == null || work.authors.Length == 0)
                return null;

            // Reads the key from the first entry's nested author object. The initializer gives
            // author a non-null default when the JSON leaves that member out.
            string authorKey = work.authors[0].author.key;
            return await GetAuthorNameAsync(authorKey);
        }

        // ---------------------------------------------------------
        // JSON → BookInfo
        // ---------------------------------------------------------
        private BookInfo BuildBookInfo(OpenLibraryRaw raw, string? authorName)
        {
            // Year takes publish_date exactly as delivered, and Category takes the first subject,
            // or null when the record has none.
            var bookInfo = new BookInfo
            {
                Title = raw.title,
                Year = raw.publish_date,
                Category = raw.subjects?.FirstOrDefault(),
                Author = authorName
            };

            // Aufteilen in Title + Subtitle
                    if (!string.IsNullOrWhiteSpace(bookInfo.Title) && bookInfo.Title.Contains(" - "))
            {
                // Splits only at the first ' - ' and trims both halves, so 'Foo - Bar - Baz' gives
                // Title 'Foo' and Subtitle 'Bar - Baz'. A title without that spaced hyphen stays
                // whole and Subtitle is not assigned.
                var parts = bookInfo.Title.Split(" - ", 2, StringSplitOptions.TrimEntries);
                bookInfo.Title = parts[0];
                bookInfo.Subtitle = parts.Length > 1 ? parts[1] : null;
            }

            if (raw.covers != null && raw.covers.Length > 0)
                bookInfo.CoverUrl = $"https://covers.openlibrary.org/b/id/{raw.covers[0]}-L.jpg";

            return bookInfo;
        }

        // ---------------------------------------------------------
        // JSON MODELS
        // ---------------------------------------------------------
        private class OpenLibraryRaw
        {
            /// <summary>
            /// The lowercase property names mirror the JSON keys of the ISBN record. Arrays missing
            /// from the JSON stay null, which the lookup code checks before indexing.
            /// </summary>
            public string title { get; set; }
            public string publish_date { get; set; }
            public string[] subjects { get; set; }
            public AuthorRef[] authors { get; set; }
            public int[] covers { get; set; }
            public string key { get; set; }
        }

        private class AuthorRef
        {
            public string key { get; set; } = "";
        }

        private class OpenLibraryAuthor
        {
            public string name { get; set; }
        }

        private class OpenLibraryEdition
        {
            public WorkRef[] works { get; set; }
        }

        private class WorkRef
        {
            public string key { get; set; } = "";
        }

        private class OpenLibraryWork
        {
            public WorkAuthorRef[] authors { get; set; }
        }

        private class WorkAuthorRef
        {
            /// <summary>
            /// Defaults to an empty key object, so a work author entry without an author member
            /// still has a non-null author.
            /// </summary>
            public AuthorKeyRef author { get; set; } = new AuthorKeyRef();
        }

        private class AuthorKeyRef
        {
            public string key { get; set; } = "";
        }
    }
}
