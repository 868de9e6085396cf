using System.Diagnostics;
using System.Reflection;
using DevExpress.Mvvm;

namespace Zendeza.EegReviewX.DialogModel
{
    /// <summary>
    /// What the About dialog shows: the program name and the version of the running program.
    /// </summary>
    public sealed class AboutDialogModel : ViewModelBase
    {
        public AboutDialogModel()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            ApplicationName = EegReviewer.ApplicationName;
            Version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        }

        public string ApplicationName { get; private set; }

        public string Version { get; private set; }
    }
}
