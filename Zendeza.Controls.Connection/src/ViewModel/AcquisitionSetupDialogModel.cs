/*
 * View model for the acquisition setup dialog: it offers the list of working headbox definitions,
 * tracks the selected one, keeps a matching picture, and opens a child dialog for creating a new
 * connection. Changing the selection drives the picture, and the selection together with
 * CanAddNewConnect decides whether the create command can run.
 */
using DevExpress.Mvvm;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Graphics.Helpers;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Zendeza.Controls.Connection.ViewModel;

public class AcquisitionSetupDialogModel : ViewModelBase, IDialogOption, ISupportParentViewModel
{
    /// <summary>
    /// Looks up headbox pictures under images/headboxes in this assembly, keyed by headbox name
    /// plus .png.
    /// </summary>
    private readonly ImageHelper imageHelper = new(Assembly.GetExecutingAssembly().GetName().Name, "images/headboxes");
    private DelegateCommand commandConnectNew;
    public WindowState WindowState => WindowState.Normal;
    public ResizeMode ResizeMode => ResizeMode.NoResize;
    public WindowStyle WindowStyle => WindowStyle.ToolWindow;
    public SizeToContent SizeToContent => SizeToContent.WidthAndHeight;
    public double Width => 0;
    public double Height => 0;

    public AcquisitionSetupDialogModel()
    {
        HeadboxInfos = Infrastructure.EegCommon.Hardware.HeadboxDefinitions.AllEegWorkingHeadboInfos;
        // Setting the selection through the property runs the change callback, so HeadboxImage is
        // already filled when construction ends.
        SelectedHeadboxInfo = Infrastructure.EegCommon.Hardware.HeadboxDefinitions.HeadboxInfoSdLtmPlus64;
    }

    public DelegateCommand CommandConnectNew
    {
        get
        {
            // Created on first read and reused on every later read.
            return commandConnectNew ??= new DelegateCommand(
                ExecuteCommandConnectNew,
                CanExecuteCommandConnectNew);
        }
    }

    public BitmapImage HeadboxImage
    {
        get { return GetProperty(() => HeadboxImage); }
        private set { SetProperty(() => HeadboxImage, value); }
    }

    public List<HeadboxInfo> HeadboxInfos
    {
        get { return GetProperty(() => HeadboxInfos); }
        private set { SetProperty(() => HeadboxInfos, value); }
    }

    public HeadboxInfo SelectedHeadboxInfo
    {
        get { return GetProperty(() => SelectedHeadboxInfo); }
        set
        {
            SetProperty(() => SelectedHeadboxInfo, value, () =>
            {
                OnSelectedHeadboxInfoChanged(value);
            });
        }
    }

    public bool CanAddNewConnect { get; set; } = true;

    public bool CanModifyConnect { get; set; } = true;

    public bool CanDeleteConnect { get; set; } = true;

    private void OnSelectedHeadboxInfoChanged(HeadboxInfo value)
    {
        HeadboxImage = imageHelper.GetImage(value.Name + ".png");
    }

    private void ExecuteCommandConnectNew()
    {
        // A null connection puts the child dialog in create mode; giving it this view model as
        // parent lets the child reach it.
        var model = new ConnectSetupDialogModel(SelectedHeadboxInfo, null);
        ((ISupportParentViewModel)model).ParentViewModel = this;
        // If no IDialogService is registered, the null-conditional call does nothing and no dialog
        // opens; the dialog result is not used here.
        this.GetService<IDialogService>
            ()?.ShowDialog(MessageButton.OKCancel, "Add new connect", model);
    }

    private bool CanExecuteCommandConnectNew()
    {
        return CanAddNewConnect && SelectedHeadboxInfo != null;
    }
}
