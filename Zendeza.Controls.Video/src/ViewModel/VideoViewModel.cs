/*
 * Backs a docked video panel that follows an EEG recording. It copies the recording span, video
 * segments and frame duration from the EegService registered under serviceId, and reloads them
 * when that service reports a new file. Position, play state, speed and render engine are shared
 * with other views through Messenger messages keyed by windowId: setters broadcast, and the
 * registered handlers apply incoming values to the same properties. The disableMessages flag,
 * together with SetProperty skipping unchanged values, keeps these round trips from looping. The
 * handlers stay registered until UnregisterMessages is called.
 */
namespace Zendeza.Controls.Video.ViewModel
{
    using System;
    using System.Collections.Generic;
    using DevExpress.Mvvm;
    using DevExpress.Xpf.Docking;
    using Zendeza.Controls.Core.Messages;
    using Zendeza.Controls.Core.ServiceContracts;
    using Zendeza.Controls.Core.ViewModelContracts;
    using Zendeza.Controls.Video.Types;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Entities;
    using Zendeza.EegReviewX.Services;
    using Zendeza.Framework.Utility;

    public sealed class VideoViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel, IDockedPanel, IFinalizeMessenger, IAnonymizable, ISupportParentViewModel
    {
		private IDockLayoutService dockingLayoutService
		{
			get { return this.GetService<IDockLayoutService>(); }
		}
		
	    public string TargetName { get; set; }
		public string BindableName { get; set; }

	    public string Caption
	    {
		    get { return GetProperty(() => this.Caption); }
		    set { SetProperty(() => this.Caption, value); }
	    }

	    /// <summary>
	    /// Closed fires only when the value changes to true, and navigation messages are ignored
	    /// while the panel is closed.
	    /// </summary>
	    public bool IsClosed
	    {
			get => GetProperty(() => this.IsClosed);
		    set
		    {
				SetProperty(() => IsClosed, value, () => 
				{
					if (value) { OnClosed(); }
				});
			}
	    }

	    public event EventHandler Closed;
	    private void OnClosed()
	    {
		    Closed?.Invoke(this, null);
	    }

	    public bool IsFloating
	    {
		    get { return GetProperty(() => this.IsFloating); }
		    set { SetProperty(() => this.IsFloating, value); }
	    }

	    /// <summary>
	    /// The command is created on first access. On each execution the docking service is looked
	    /// up again and told, by BindableName, which panel should leave full screen.
	    /// </summary>
	    private DelegateCommand commandExitFullScreen;
	    public DelegateCommand CommandExitFullScreen
	    {
		    get
		    {
			    return commandExitFullScreen ??
			           (commandExitFullScreen = new DelegateCommand(() => { dockingLayoutService.ExitFullScreen(BindableName); }));
		    }
	    }
	    
	    /// <summary>
	    /// Removes the handlers that the constructor registered; until this runs, the Messenger
	    /// keeps delivering to this instance.
	    /// </summary>
	    public void UnregisterMessages()
	    {
		    Messenger.Default.Unregister<NavigationMessage>(this, this.windowId, OnNavigationMessage);
		    Messenger.Default.Unregister<VideoRenderEngineType>(this, this.windowId, OnVideoRenderEngineTypeMessage);
		    var service = IocServiceContainer.GetService<EegService>(this.serviceId);
		    if (service != null)
			    service.EegFileChanged -= VisitService_EegFileChanged;
	    }

	    private readonly int windowId;
		private readonly int serviceId;
		private MultiExamInfoTrace multiExamInfo;
		private readonly string patientFullName;
		
		public string AnonymousPatient { get; set; }

	    public bool IsAnonymized
	    {
			get => GetProperty(() => this.IsAnonymized);
		    // Rebuilding the caption switches between AnonymousPatient and the name read at
		    // construction.
		    set => SetProperty(() => IsAnonymized, value, () => { LoadCaption(); });
	    }
	    
	    public bool HideActiveXControl
	    {
		    get { return GetProperty(() => this.HideActiveXControl); }
		    set { SetProperty(() => this.HideActiveXControl, value); }
	    }

	    public DateTime RecordingBegin
	    {
		    get { return GetProperty(() => this.RecordingBegin); }
		    private set { SetProperty(() => this.RecordingBegin, value); }
	    }

	    public DateTime RecordingEnd
	    {
		    get { return GetProperty(() => this.RecordingEnd); }
		    private set { SetProperty(() => this.RecordingEnd, value); }
	    }

	    public DateTime VideoPosition
	    {
		    get { return GetProperty(() => VideoPosition); }
		    set
		    {
			    // The flag makes this instance ignore its own SetVideoPosition echo if that echo
			    // arrives during Send.
			    SetProperty(() => VideoPosition, value, () =>
			    {
				    disableMessages = true;
				    Messenger.Default.Send(NavigationMessage.SetVideoPosition(windowId, value), windowId);
				    disableMessages = false;
			    });
		    }
	    }

	    public bool IsInVideoPlay
	    {
		    get { return GetProperty(() => this.IsInVideoPlay); }
		    set
		    {
			    SetProperty(() => this.IsInVideoPlay, value, () =>
			    {
				    Messenger.Default.Send(NavigationMessage.SetVideoPlay(windowId, value), windowId);
			    });
		    }
	    }

	    public List<VideoInfo> VideoInfos
	    {
		    get { return GetProperty(() => this.VideoInfos); }
		    private set { SetProperty(() => this.VideoInfos, value); }
	    }

	    public TimeSpan FrameDuration
	    {
		    get { return GetProperty(() => this.FrameDuration); }
		    private set { SetProperty(() => this.FrameDuration, value); }
	    }

	    public double SpeedRatio
	    {
		    get { return GetProperty(() => this.SpeedRatio); }
		    set
		    {
			    SetProperty(() => this.SpeedRatio, value, () =>
			    {
				    Messenger.Default.Send(NavigationMessage.SetVideoSpeedRatio(windowId, value), windowId);
			    });
		    }
	    }

	    public bool IsFullScreen
	    {
		    get { return GetProperty(() => this.IsFullScreen); }
		    set { SetProperty(() => this.IsFullScreen, value); }
	    }

	    public bool UseWpfRenderEngine
	    {
		    get { return GetProperty(() => this.UseWpfRenderEngine); }
		    set { SetProperty(() => this.UseWpfRenderEngine, value, this.OnUseWpfRenderEngineChanged); }
	    }

	    /// <summary>
	    /// Set while this instance sends a position or applies an engine message, so the resulting
	    /// change is not broadcast again.
	    /// </summary>
	    private bool disableMessages;
	    
	    /// <summary>
	    /// Maps true to WpfMediaElement and false to DvPlayControl. When this instance receives its
	    /// own message, the value is already the same, so nothing is sent again.
	    /// </summary>
	    private void OnUseWpfRenderEngineChanged()
	    {
		    if (disableMessages) { return; }
		    
		    Messenger.Default.Send(
				this.UseWpfRenderEngine ? VideoRenderEngineType.WpfMediaElement : VideoRenderEngineType.DvPlayControl, 
				this.windowId);
	    }

	    /// <summary>
	    /// Needs multiExamInfo, which the constructor sets; the name part follows IsAnonymized.
	    /// </summary>
	    public void LoadCaption()
	    {
		    Caption =
			    $"VIDEO - {(IsAnonymized ? AnonymousPatient : patientFullName)} - {multiExamInfo.RecordingBegin}";
	    }
	    
	    public VideoViewModel(int windowId, int serviceId, object parentViewModel)
	    {
		    ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;
		    this.windowId = windowId;
			this.serviceId = serviceId;

		    // The EegService registered under serviceId supplies both the initial snapshot and the
		    // EegFileChanged notifications that refresh it.
		    var service = IocServiceContainer.GetService<EegService>(this.serviceId);
		    service.EegFileChanged += VisitService_EegFileChanged;
		    multiExamInfo = service.GetMultiExamInfoTrace();
		    patientFullName = service.VisitContext.PatientFullName;
		    
		    this.RecordingBegin = multiExamInfo.RecordingBegin;
		    this.RecordingEnd = multiExamInfo.RecordingEnd;
		    this.VideoInfos = service.VideoService.GetAllVideoInfos();
		    this.FrameDuration = service.VideoService.GetFrameDuration();
		    // Changing from the default 0 sends a SetVideoSpeedRatio of 1 on the channel. This
		    // happens before registration, so this instance does not receive it.
		    this.SpeedRatio = 1;
		    
		    Messenger.Default.Register<NavigationMessage>(this, this.windowId, OnNavigationMessage);
		    Messenger.Default.Register<VideoRenderEngineType>(this, this.windowId, OnVideoRenderEngineTypeMessage);
	    }
	    
	    /// <summary>
	    /// Reloads the recording span, video list and frame duration; speed, patient name and
	    /// caption stay as they were.
	    /// </summary>
	    private void VisitService_EegFileChanged(object sender, EventArgs e)
	    {
		    var service = IocServiceContainer.GetService<EegService>(this.serviceId);
		    multiExamInfo = service.GetMultiExamInfoTrace();
		    this.RecordingBegin = multiExamInfo.RecordingBegin;
		    this.RecordingEnd = multiExamInfo.RecordingEnd;
		    this.VideoInfos = service.VideoService.GetAllVideoInfos();
		    this.FrameDuration = service.VideoService.GetFrameDuration();
	    }

	    private void OnVideoRenderEngineTypeMessage(VideoRenderEngineType message)
	    {
		    try
		    {
			    // The finally block clears the flag even if a property-changed handler throws.
			    disableMessages = true;
			    
			    switch (message)
			    {
				    case VideoRenderEngineType.WpfMediaElement:
					    this.UseWpfRenderEngine = true;
					    break;
				    case VideoRenderEngineType.DvPlayControl:
					    this.UseWpfRenderEngine = false;
					    break;
			    }
		    }
		    finally
		    {
			    disableMessages = false;
		    }
	    }
	    
	    private void OnNavigationMessage(NavigationMessage message)
	    {
		    if (IsClosed) return;
			
		    switch (message.MessageType)
		    {
			    // These navigation types arrive on the same channel but need nothing from the
			    // video panel.
			    case NavigationMessageType.ReceiveAllDataAvailable:
			    case NavigationMessageType.ReceiveNewHasDataAvailable:
			    case NavigationMessageType.ReceiveLiveDataAvailable:
			    case NavigationMessageType.ReceiveNearAllDataAvailable:
			    case NavigationMessageType.ReceiveNearLiveDataAvailable:
			    case NavigationMessageType.ReceiveLiveHasDataAvailable:
			    case NavigationMessageType.SetSequencePosition:
			    case NavigationMessageType.SetPageIndex:
			    case NavigationMessageType.SetWindowName:
			    case NavigationMessageType.SetRecordingProperties:
				    
				    break;

				case NavigationMessageType.SetVideoPosition:
				{
					// Skips the echo of this instance's own VideoPosition broadcast.
					if (disableMessages) { return; }
					
					// Pauses, moves, then restores the earlier play state. For example, a jump
					// while playing sends pause, then the new position, then play again; while
					// paused, only the position is sent.
					var old = this.IsInVideoPlay;
					this.IsInVideoPlay = false;
					
					this.VideoPosition = message.VideoPosition;
					
					this.IsInVideoPlay = old;
					break;
				}
				
				case NavigationMessageType.SetVideoPlay:
				{
					// Play commands for another window id are ignored.
					if (this.windowId != message.WindowId) { break; }
					
					this.IsInVideoPlay = message.IsInVideoPlay;
					break;
				}
				
				case NavigationMessageType.SetVideoSpeedRatio:
				{
					// Setting the received value echoes it once; the echo carries the same ratio,
					// so SetProperty stops there.
					this.SpeedRatio = message.VideoSpeedRatio;
					break;
				}
			}
	    }

	    /// <summary>
	    /// Only sets HideActiveXControl, which views can bind to.
	    /// </summary>
	    public void SetActivexControlHidden(bool hidden)
	    {
		    this.HideActiveXControl = hidden;
	    }
	}
}
