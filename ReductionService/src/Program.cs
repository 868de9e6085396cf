using System;
using System.Threading;

namespace ReductionService
{
    /// <summary>
    /// Hosts the reduction queue on the endpoint of reductionConfiguration.xml until Enter is pressed.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var server = new ReductionQueueServer();
            var stop = new CancellationTokenSource();
            server.Start();
            var queue = server.RunAsync(stop.Token);
            Console.WriteLine("Reduction service on " + server.EndpointAddress + ". Press Enter to stop.");
            Console.ReadLine();
            stop.Cancel();
            server.Stop();
        }
    }
}
