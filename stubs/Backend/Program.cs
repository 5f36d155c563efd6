// Starts the backend stand-in on its own: dotnet run --project stubs/Backend -- --port 5080
using System;
using System.Threading.Tasks;

namespace BackendStandIn
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            int port = 5080;
            int index = Array.IndexOf(args, "--port");
            if (index >= 0 && index + 1 < args.Length)
                port = int.Parse(args[index + 1]);

            BackendServer server = await BackendServer.StartAsync(port);
            Console.WriteLine($"Backend stand-in on {server.BaseUrl}");
            Console.WriteLine($"Viewer config: {server.BaseUrl}/api/v1/deployment/viewer, key {server.ViewerDeploymentKey}");
            Console.WriteLine($"Editor config: {server.BaseUrl}/api/v1/deployment/editor, key {server.EditorDeploymentKey}");
            Console.WriteLine("Press Ctrl+C to stop.");
            var stopped = new TaskCompletionSource();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.TrySetResult(); };
            await stopped.Task;
            await server.StopAsync();
        }
    }
}
