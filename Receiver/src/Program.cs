using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Windows;
using Zendeza.EegReviewX;
using Zendeza.Framework.BqCommunication;
using Zendeza.Infrastructure.EegCommon;

namespace Receiver
{
    /// <summary>
    /// The program run before the BQ host's ConnectorSender connects (ConnectorSender.Load starts it again when it
    /// is not running): one EegReviewer behind the named pipe ConnectorSender connects to, until the host sends Close.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var app = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            EegReviewer reviewer = null;
            ServiceHost host = null;
            app.Startup += (s, e) =>
            {
                // Opened here, on the running dispatcher, so that every command reaches the reviewer on the UI thread.
                string folder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                reviewer = new EegReviewer(BrainQuickType.BrainQuick, "Zendeza", "BrainQuickEEG", null, Path.Combine(folder, "Default Settings"),
                    folder, Environment.MachineName, Environment.UserName, "1.0.0.0");
                host = new ServiceHost(new BqConnector(reviewer));
                var binding = new NetNamedPipeBinding
                {
                    OpenTimeout = TimeSpan.FromMinutes(5), CloseTimeout = TimeSpan.FromMinutes(5),
                    SendTimeout = TimeSpan.FromMinutes(5), ReceiveTimeout = TimeSpan.FromMinutes(5)
                };
                host.AddServiceEndpoint(typeof(IBqConnector), binding,
                    "net.pipe://localhost/Zendeza_" + Process.GetCurrentProcess().SessionId + "/PipeFileManagerBqConnector");
                host.Open();
            };
            app.Exit += (s, e) =>
            {
                host?.Abort();
                if (reviewer != null)
                {
                    reviewer.CloseAllDocuments().Wait();
                    reviewer.Dispose();
                }
            };
            app.Run();
        }
    }
}
