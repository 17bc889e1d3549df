/*
 * Serves a named pipe one connection at a time: each client sends one line and gets "ok" for
 * "shutdown" or "denied" for anything else, then is disconnected. StartServer creates the pipe and
 * starts the serving loop, whose task is exposed as ShutdownRequested and completes once a
 * shutdown is answered. StopServerAsync disposes that same pipe.
 */
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace NationalInstruments.LicenseManagement.NilmCompatibility
{
    /// <summary>
    /// Named pipe server that refuses every licence request.
    /// </summary>
    public class LicenseServer
    {
        private readonly string _pipeName;
        private NamedPipeServerStream _pipe;

        public LicenseServer(string pipeName)
        {
            _pipeName = pipeName;
        }

        public Task ShutdownRequested { get; private set; }

        public bool StartServer()
        {
            // An empty name returns false without creating a pipe or setting ShutdownRequested.
            if (_pipeName.Length == 0)
            {
                return false;
            }

            _pipe = new NamedPipeServerStream(_pipeName);
            ShutdownRequested = ServeAsync();
            return true;
        }

        public Task StopServerAsync()
        {
            return _pipe.DisposeAsync().AsTask();
        }

        private async Task ServeAsync()
        {
            string request = null;
            while (request != "shutdown")
            {
                await _pipe.WaitForConnectionAsync();
                request = await new StreamReader(_pipe).ReadLineAsync();
                await new StreamWriter(_pipe) { AutoFlush = true }.WriteLineAsync(request == "shutdown" ? "ok" : "denied");
                // Disconnecting lets the next loop pass accept a new client on the same pipe
                // instance.
                _pipe.Disconnect();
            }
        }
    }
}
