// Example of the connection dialogs (Zendeza.Controls.Connection): opens the acquisition setup dialog with its view model through a
// dialog service, as the EEG window opens its setup dialogs; its "Add new connect" opens the connect setup dialog.
using System;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Core;
using Zendeza.Controls.Connection.View;
using Zendeza.Controls.Connection.ViewModel;

namespace Connection
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var app = new Application();
            var window = new Window { Title = "Connection", Width = 240, Height = 80 };
            // The dialog's view is the DataTemplate of its view model, looked up from the element the service is attached to.
            window.Resources.Add(new DataTemplateKey(typeof(AcquisitionSetupDialogModel)),
                new DataTemplate(typeof(AcquisitionSetupDialogModel)) { VisualTree = new FrameworkElementFactory(typeof(AcquisitionSetup)) });
            var dialogService = new DialogService();
            Interaction.GetBehaviors(window).Add(dialogService);
            window.Loaded += (s, e) =>
            {
                dialogService.ShowDialog(MessageButton.OKCancel, "Acquisition setup", new AcquisitionSetupDialogModel());
                window.Close();
            };
            app.Run(window);
        }
    }
}
