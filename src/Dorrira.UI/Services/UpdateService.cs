/*
 * Self-update flow: fetch a JSON manifest, compare its version with the compiled-in app version,
 * download the ZIP it points to, and check that ZIP's SHA-256 against the manifest. It then
 * extracts the ZIP to a temp folder and hands off to an elevated PowerShell script, which waits
 * for the app to exit, copies the files over the program folder and restarts it. Each step is
 * logged to a file under roaming AppData, and any exception ends the flow with a log entry instead
 * of propagating.
 */
using Dorrira.Core.Models;
using Dorrira.Core.Versioning;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;

namespace Dorrira.UI.Services
{
    internal static class UpdateService
    {
        /// <summary>
        /// The DORRIRA_UPDATE_URL environment variable overrides the built-in manifest address.
        /// </summary>
        private static readonly string UpdateUrl = Environment.GetEnvironmentVariable("DORRIRA_UPDATE_URL") ?? "https://update-server.example/update/stable/latest.json?v=2";

        // ---------------------------------------------
        // Debug-Logger (schreibt nach %AppData%\Dorrira\logs\update.log)
        // ---------------------------------------------
        private static void Log(string message)
        {
            // CreateDirectory does nothing if the folder already exists, so it is safe to call on
            // every log write.
            var dir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Dorrira",
                "logs"
            );

            Directory.CreateDirectory(dir);

            var file = Path.Combine(dir, "update.log");
            File.AppendAllText(file, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}\n");
        }

        // ---------------------------------------------
        // Aktuelle App-Version (MUSS mit csproj übereinstimmen)
        // ---------------------------------------------
        private const string AppVersion = AppInfo.Version;

        // ---------------------------------------------
        // Hauptmethode
        // ---------------------------------------------
        public static async Task CheckAndApplyUpdatesAsync()
        {
            try
            {
                Log("Starte Update-Check…");
                Log($"Lade JSON von: {UpdateUrl}");

                using var client = new HttpClient();
                var json = await client.GetStringAsync(UpdateUrl);

                Log("JSON erfolgreich geladen.");

                // Malformed JSON throws here and lands in the catch below; a literal null returns
                // null and is handled next.
                var info = JsonSerializer.Deserialize<UpdateInfo>(json);

                if (info == null)
                {
                    Log("Fehler: JSON konnte nicht deserialisiert werden.");
                    return;
                }

                Log($"Server-Version: {info.Version}");
                Log($"App-Version: {AppVersion}");

                // System.Version compares component by component. For example, server 1.3.0
                // against app 1.2.5 goes on to the download, while 1.2.5 against 1.2.5 stops here.
                // A string that Version cannot parse throws and is logged by the catch.
                if (new Version(info.Version) <= new Version(AppVersion))
                {
                    Log("Kein Update verfügbar.");
                    return;
                }

                Log("Update verfügbar! Lade ZIP…");

                var zipPath = await DownloadUpdateAsync(info.Url);
                Log($"ZIP heruntergeladen: {zipPath}");

                // Nur ein ZIP mit der SHA-256-Prüfsumme aus latest.json wird installiert
                var hash = Convert.ToHexString(SHA256.HashData(await File.ReadAllBytesAsync(zipPath)));
                // Convert.ToHexString returns uppercase hex, so the manifest value is compared
                // case-insensitively. On a mismatch the ZIP stays on disk, but nothing is
                // extracted or started.
                if (!hash.Equals(info.Sha256, StringComparison.OrdinalIgnoreCase))
                {
                    Log("Fehler: Prüfsumme des Updates stimmt nicht – Update verworfen.");
                    return;
                }

                var extractPath = ExtractUpdate(zipPath);
                Log($"ZIP extrahiert nach: {extractPath}");

                Log("Starte Update-Script…");
                // On success this call never returns, because StartUpdateScript ends the process.
                StartUpdateScript(extractPath);
            }
            catch (Exception ex)
            {
                Log("Fehler im Update-Prozess: " + ex.Message);
            }
        }

        // ---------------------------------------------
        // ZIP herunterladen
        // ---------------------------------------------
        private static async Task<string> DownloadUpdateAsync(string url)
        {
            Log($"Starte Download von: {url}");

            // A fixed file name in a fixed temp subfolder, so each download overwrites the
            // previous update.zip.
            var temp = Path.Combine(Path.GetTempPath(), "DorriraUpdate");
            Directory.CreateDirectory(temp);

            var zipPath = Path.Combine(temp, "update.zip");

            using var client = new HttpClient();
            // The whole ZIP is buffered in memory before it is written; a non-success HTTP status
            // throws HttpRequestException.
            var data = await client.GetByteArrayAsync(url);

            Log($"Download abgeschlossen ({data.Length} Bytes).");

            await File.WriteAllBytesAsync(zipPath, data);
            return zipPath;
        }

        // ---------------------------------------------
        // ZIP extrahieren
        // ---------------------------------------------
        private static string ExtractUpdate(string zipPath)
        {
            Log($"Extrahiere ZIP: {zipPath}");

            var extractPath = Path.Combine(Path.GetTempPath(), "DorriraUpdate_Extracted");

            // ExtractToDirectory without overwrite throws when a target file already exists, so
            // leftovers from an earlier run are deleted first.
            if (Directory.Exists(extractPath))
            {
                Log("Extrakt-Ordner existiert bereits – lösche ihn.");
                Directory.Delete(extractPath, true);
            }

            ZipFile.ExtractToDirectory(zipPath, extractPath);

            Log("Extraktion abgeschlossen.");
            return extractPath;
        }

        // ---------------------------------------------
        // PowerShell-Script starten
        // ---------------------------------------------
        private static void StartUpdateScript(string extractPath)
        {
            Log("Erstelle Update-Script…");

            var targetPath = AppContext.BaseDirectory; // Zielordner = Programmordner
            var scriptPath = Path.Combine(Path.GetTempPath(), "dorrira_update.ps1");

            // The first argument is the source folder and the second is the target folder. The
            // script strips quotes and a trailing backslash from each, so "$src\*" and
            // "$dst\Dorrira.exe" are well formed. It polls every 200 ms until no process named
            // Dorrira remains, copies the extracted tree over the target, and starts the new
            // Dorrira.exe.
            var script = @"
                # Pfade normalisieren (Anführungszeichen entfernen)
                $src = $args[0].Trim('""').TrimEnd('\')
                $dst = $args[1].Trim('""').TrimEnd('\')

                # Debug-Ausgabe
                Write-Host ""SRC = $src""
                Write-Host ""DST = $dst""

                # Warten bis Dorrira.exe wirklich beendet ist
                $procName = 'Dorrira'
                while (Get-Process -Name $procName -ErrorAction SilentlyContinue) {
                    Start-Sleep -Milliseconds 200
                }

                # Dateien kopieren
                Copy-Item -Path ""$src\*"" -Destination ""$dst"" -Recurse -Force

                # Dorrira neu starten
                Start-Process ""$dst\Dorrira.exe""
                ";

            File.WriteAllText(scriptPath, script);

            Log("Starte PowerShell-Prozess…");

            // The runas verb requests elevation and needs UseShellExecute set to true, and quoting
            // keeps paths with spaces as single arguments. If starting the process throws, Exit is
            // never reached and the caller's catch logs the error.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = $"-NoProfile -ExecutionPolicy Bypass -File \"{scriptPath}\" \"{extractPath}\" \"{targetPath}\"",
                Verb = "runas",
                UseShellExecute = true
            });

            // Ending this process is what lets the script's wait loop finish so it can overwrite
            // the program's files.
            Environment.Exit(0);
        }
    }
}
