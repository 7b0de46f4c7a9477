// Stand-in for the Open Library API (openlibrary.org) and Dorrira's update server, for tests
// and trials on this machine. Serves the records in records.json by request path
// (/isbn/{isbn}.json, /authors/{key}.json, /books/{key}.json, /works/{key}.json,
// /update/latest.json) and answers 404 for anything unknown.
// Start: dotnet run --project stubs/OpenLibraryStub -- [port]   (default 8089)
using System.Net;
using System.Text;
using System.Text.Json;

var port = args.Length > 0 ? args[0] : "8089";
var records = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "records.json")))!;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"OpenLibraryStub: http://127.0.0.1:{port}/");

while (true)
{
    var context = await listener.GetContextAsync();
    var response = context.Response;

    if (records.TryGetValue(context.Request.Url!.AbsolutePath, out var record))
    {
        var body = Encoding.UTF8.GetBytes(record.GetRawText());
        response.ContentType = "application/json";
        await response.OutputStream.WriteAsync(body);
    }
    else
    {
        response.StatusCode = 404;
    }

    response.Close();
}
