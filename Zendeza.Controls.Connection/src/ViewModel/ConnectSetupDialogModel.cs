/*
 * Holds the state of the dialog for creating or editing one connection for a given headbox, shown
 * at a fixed 800 by 600 size.
 */
using DevExpress.Mvvm;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using System;
using System.Windows;

namespace Zendeza.Controls.Connection.ViewModel;

public class ConnectSetupDialogModel : ViewModelBase, IDialogOption, ISupportParentViewModel
{
    private readonly HeadboxInfo headboxInfo;

    private readonly bool createNew;

    public WindowState WindowState => WindowState.Normal;

    public ResizeMode ResizeMode => ResizeMode.NoResize;

    public WindowStyle WindowStyle => WindowStyle.ToolWindow;

    public SizeToContent SizeToContent => SizeToContent.Manual;

    public double Width => 800;

    public double Height => 600;

    public Connect Connect { get; set; }

    public ConnectSetupDialogModel(HeadboxInfo headboxInfo, Connect connect)
    {
        this.headboxInfo = headboxInfo ?? throw new ArgumentNullException(nameof(headboxInfo));
        createNew = connect == null;
        // A null connection starts a new, empty Connect; otherwise the dialog edits the result of
        // Clone rather than the caller's instance. A null headbox has already thrown before this
        // line.
        Connect = createNew ? new() : (Connect)connect.Clone();
    }
}
