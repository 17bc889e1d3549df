using NationalInstruments.LicenseManagement.NilmCompatibility;
using System.Threading.Tasks;
using System;

namespace NationalInstruments.LicenseManagement.NilmCompatibility
{
    /// <summary>
    /// NILM compatibility server program class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point for this program.
        /// </summary>
        /// <param name="args">Command line arguments.</param>
        /// <remarks>
        /// Expects single argument specifying named pipe name.
        /// </remarks>
        public static async Task Main(string[] args)
        {
            // A null, empty or missing first argument becomes an empty pipe name; extra arguments
            // are ignored.
            string namedPipeName = args != null && args.Length > 0 ? args[0] ?? string.Empty : string.Empty;
            LicenseServer server = new LicenseServer(namedPipeName);

            if (server.StartServer())
            {
                // Stop only after shutdown is requested; if the server fails to start, Main
                // returns without stopping it.
                await server.ShutdownRequested;
                await server.StopServerAsync();
            }
        }
    }
}
