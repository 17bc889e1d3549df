/*
 * Starts the server on a pipe name unique to this process and checks that a call with no arguments
 * completes at once, a checkout is denied, shutdown is acknowledged and the server ends within
 * five seconds. The failure count becomes the exit code.
 */
#:project ../src/NilmCompatibilityServer
using System.IO.Pipes;
using Server = NationalInstruments.LicenseManagement.NilmCompatibility.Program;

string pipe = "nilm-" + Environment.ProcessId;
Task main = Server.Main([pipe]);
bool[] results =
{
    Server.Main([]).IsCompletedSuccessfully,
    await Ask("checkout LabVIEW") == "denied",
    await Ask("shutdown") == "ok",
    main.Wait(5000),
};
int failed = results.Count(ok => !ok);
Console.WriteLine($"{results.Length - failed} passed, {failed} failed");
return failed;

async Task<string?> Ask(string request)
{
    // Each request uses a fresh client because the server disconnects after every reply.
    NamedPipeClientStream client = new NamedPipeClientStream(pipe);
    await client.ConnectAsync(5000);
    await new StreamWriter(client) { AutoFlush = true }.WriteLineAsync(request);
    return await new StreamReader(client).ReadLineAsync();
}
