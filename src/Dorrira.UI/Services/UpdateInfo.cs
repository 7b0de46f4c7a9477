namespace Dorrira.UI.Services
{
    // Inhalt von latest.json auf dem Update-Server
    public class UpdateInfo
    {
        /// <summary>
        /// Version must parse as System.Version, e.g. "1.4.2". Sha256 is hex and compared
        /// case-insensitively.
        /// </summary>
        public string Version { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string Sha256 { get; set; } = string.Empty;
    }
}
