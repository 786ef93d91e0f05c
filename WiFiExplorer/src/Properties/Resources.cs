using System.IO;

namespace WiFiExplorer.Properties
{
    /// <summary>
    /// Files embedded in the program (WiFiExplorer.csproj names them), read as bytes.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The shell script SensorDiagnostics runs on a sensor (RemoteDiagnosticsScript.sh): one
        /// line per check, a failed check marked *x*.
        /// </summary>
        public static byte[] RemoteDiagnosticsScript => Read("RemoteDiagnosticsScript.sh");

        private static byte[] Read(string name)
        {
            using Stream stream = typeof(Resources).Assembly.GetManifestResourceStream($"WiFiExplorer.Properties.{name}")!;
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
