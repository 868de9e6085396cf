/*
 * Edits the two folder paths used for screenshots and screen recordings. Load reads both paths
 * from the settings service, and Save passes the current strings back through the service's
 * setters, recordings first.
 */
#nullable enable

using System.Resources;
using DevExpress.Mvvm;
using Zendeza.Framework.Settings.Abstractions;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;

namespace Zendeza.Controls.Settings.ViewModel;

public class OptionsScreenCaptureViewModel : ViewModelBase, ISettingsCategory
{
    private static readonly ResourceManager Resources = ResourceHelper.GetResourceManagerFromAssembly(
        typeof(OptionsScreenCaptureViewModel).Assembly);
    public OptionsScreenCaptureViewModel() { }

    public string Title => Resources.GetString("OptionsScreenCapture");

    /// <summary>
    /// The paths are passed through as plain strings; nothing here checks that a folder exists or
    /// that a path is set.
    /// </summary>
    public string ScreenshotFolder
    {
        get => GetProperty(() => ScreenshotFolder);
        set => SetProperty(() => ScreenshotFolder, value);
    }

    public string ScreenRecordFolder
    {
        get => GetProperty(() => ScreenRecordFolder);
        set => SetProperty(() => ScreenRecordFolder, value);
    }

    public void Load()
    {
        var srv = IocServiceContainer.GetService<ISettingsService>();

        ScreenshotFolder = srv.GetFolderPathScreenshot();
        ScreenRecordFolder = srv.GetFolderPathScreenRecord();
    }

    public void Save()
    {
        var srv = IocServiceContainer.GetService<ISettingsService>();

        srv.SetFolderPathScreenRecord(ScreenRecordFolder);
        srv.SetFolderPathScreenshot(ScreenshotFolder);
    }
}
