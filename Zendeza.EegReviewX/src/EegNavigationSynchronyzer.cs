/*
 * Keeps EEG review windows that share a service id in step. Each window's view model is grouped by
 * service id, and navigation messages sent under a window's id are copied to the other windows of
 * its group. AddWindow and RemoveWindow maintain the groups, caption numbers and video cursor
 * visibility. While any group has a video master, a one-second timer copies the master's video
 * position to the other windows of that group. The disableMessages flag is set while this class
 * writes to view models, and OnNavigationMessage ignores any message that arrives while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm;
using Zendeza.Controls.Core.Messages;
using Zendeza.EegReviewX.ViewModel;
using Zendeza.Framework.Utility;

namespace Zendeza.EegReviewX
{
    /// <summary>
    ///     Transmodule calls for; page, time position;
    ///     at video play - video position.
    /// </summary>
    internal sealed class EegNavigationSynchronyzer
    {
        /// <summary>
        /// Ticks once a second, and StartStopVideoMasterTimer enables it only while at least one
        /// group has a video master.
        /// </summary>
        private readonly DispatcherTimer videoSyncDispatcherTimer;

        /// <summary>
        /// While true, OnNavigationMessage returns at once, so updates made by the tick or by the
        /// handler itself are not handled as new messages.
        /// </summary>
        private bool disableMessages;

        /// <summary>
        /// Keyed by service id; each value holds the windows of that service and its current video
        /// master.
        /// </summary>
        private readonly Dictionary<int, SameServiceViewModel> viewModelDictionary =
            new Dictionary<int, SameServiceViewModel>();

        private readonly ResourceManager resMgr =
            ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public EegNavigationSynchronyzer()
        {
            videoSyncDispatcherTimer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1), IsEnabled = false};
            videoSyncDispatcherTimer.Tick += videoSyncDispatcherTimer_Tick;
        }

        /// <summary>
        /// For every group with a master, copies the master's VideoPosition to each other window;
        /// the master is skipped by reference. The flag is cleared in finally, so an exception
        /// cannot leave messages disabled.
        /// </summary>
        private void videoSyncDispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                disableMessages = true;
                foreach (var item in viewModelDictionary)
                    if (item.Value.VideoMaster != null)
                        item.Value.ViewModels.ForEach(v =>
                        {
                            if (!ReferenceEquals(v, item.Value.VideoMaster))
                                v.EegDocumentViewModel.VideoPosition =
                                    item.Value.VideoMaster.EegDocumentViewModel.VideoPosition;
                        });
            }
            finally
            {
                disableMessages = false;
            }
        }


        public void AddWindow(Window window)
        {
            // The DataContext must be a WindowEegModel, otherwise vm is null and the next line
            // throws a NullReferenceException. Adding the same window twice lists it twice in its
            // group.
            var vm = window.DataContext as WindowEegModel;
            if (viewModelDictionary.ContainsKey(vm.ServiceId))
                viewModelDictionary[vm.ServiceId].ViewModels.Add(vm);
            else
                viewModelDictionary.Add(vm.ServiceId, new SameServiceViewModel(vm));

            // Numbers are recomputed because the group size changed; a second window turns the
            // first window's number from 0 to 1 and gets 2 itself.
            SetWindowCaptionNumber(vm.ServiceId);

            SetVideoCursorVisibility(vm.ServiceId);

            var serviceVms = viewModelDictionary[vm.ServiceId].ViewModels;
            // A window joining an existing group takes the first window's video position, and if a
            // master is playing and the new window has active video, it adopts the master's speed
            // and starts playing.
            if (serviceVms.Count > 1)
            {
                vm.EegDocumentViewModel.VideoPosition = serviceVms[0].EegDocumentViewModel.VideoPosition;

                var videoMaster = viewModelDictionary[vm.ServiceId].VideoMaster;
                if (videoMaster != null && vm.IsActiveVideo)
                {
                    vm.VideoViewModel.SpeedRatio = videoMaster.VideoViewModel.SpeedRatio;
                    vm.IsInVideoPlay = true;
                }
            }

            // The window id is the token, so only messages for this window reach the handler;
            // RemoveWindow unregisters with the same token.
            Messenger.Default.Register<NavigationMessage>(this, vm.WindowId, OnNavigationMessage);

            StartStopVideoMasterTimer();
        }


        private void OnNavigationMessage(NavigationMessage message)
        {
            if (disableMessages)
                return;
            try
            {
                disableMessages = true;

                // First throws InvalidOperationException if the message's window id is in no
                // group.
                var vmItem = viewModelDictionary.Where(item => item.Value.ViewModels.Any(v => v.WindowId == message.WindowId))
                    .First();
                var serviceId = vmItem.Key;
                var viewModel = vmItem.Value;

                var sender = viewModel.ViewModels.Find(v => v.WindowId == message.WindowId);
                // Every window in the group except the sender; this is empty when the sender is
                // alone, so most cases then change nothing.
                var model = viewModel.ViewModels.FindAll(v => v.WindowId != message.WindowId);

                switch (message.MessageType)
                {
                    case NavigationMessageType.PageBegin:
                        model.ForEach(item => item.EegDocumentViewModel.PageBegin = message.PageBegin);
                        break;
                    case NavigationMessageType.TimeCursorPosition:
                        model.ForEach(item =>
                            item.EegDocumentViewModel.TimeCursorPosition = message.TimeCursorPosition);
                        break;
                    case NavigationMessageType.TimeCursorVisibility:
                        model.ForEach(item => item.EegDocumentViewModel.IsTimeCursorVisible = message.IsVisibleTimeCursor);
                        break;
                    // Hiding the panel stops playback for the whole group, but only when the
                    // sender is the master. Showing it while a master exists moves the sender to
                    // the master's position and starts it playing.
                    case NavigationMessageType.VideoPanelVisibility:
                        SetVideoCursorVisibility(serviceId);
                        if (message.ShowVideoPanel == false)
                        {
                            if (!ReferenceEquals(viewModel.VideoMaster, sender))
                                break;
                            viewModel.ViewModels.ForEach(item => item.IsInVideoPlay = false);
                            viewModel.VideoMaster = null;
                        }
                        else
                        {
                            if (viewModel.VideoMaster != null)
                            {
                                sender.EegDocumentViewModel.VideoPosition =
                                    viewModel.VideoMaster.EegDocumentViewModel.VideoPosition;
                                sender.IsInVideoPlay = true;
                            }
                        }

                        break;
                    // A sender becomes master only when it is the only window in its group. Other
                    // windows play only if their IsActiveVideo is true, and all of them jump to
                    // the sender's position. This branch breaks before StartStopVideoMasterTimer.
                    case NavigationMessageType.IsInVideoPlay:
                        if (message.IsInVideoPlay)
                        {
                            if (viewModel.ViewModels.Count == 1)
                                viewModel.VideoMaster = sender;

                            model.ForEach(item =>
                            {
                                item.IsInVideoPlay = item.IsActiveVideo;
                                item.EegDocumentViewModel.VideoPosition = sender.EegDocumentViewModel.VideoPosition;
                            });

                            break;
                        }
                        else
                        {
                            // Stopping clears the master only when the sender was the master; the
                            // timer is then switched off if no group has a master left.
                            if (ReferenceEquals(viewModel.VideoMaster, sender))
                                viewModel.VideoMaster = null;
                        }

                        StartStopVideoMasterTimer();

                        break;
                    case NavigationMessageType.VideoSpeedRatio:

                        foreach (var item in model)
                            item.VideoViewModel.SpeedRatio = message.VideoSpeedRatio;

                        break;
                    // With a master present, only the master's position messages are passed on,
                    // and only to windows without active video. Without a master, any window's
                    // position is copied to all the others.
                    case NavigationMessageType.VideoPosition:
                        if (viewModel.VideoMaster != null)
                        {
                            if (!ReferenceEquals(sender, viewModel.VideoMaster))
                                break;
                            model.ForEach(item =>
                            {
                                if (item.IsActiveVideo == false)
                                    item.EegDocumentViewModel.VideoPosition = message.VideoPosition;
                            });

                            break;
                        }

                        model.ForEach(item =>
                            item.EegDocumentViewModel.VideoPosition = message.VideoPosition);


                        break;
                    // Copies the position to every window of the group, the sender included.
                    case NavigationMessageType.WindowClose:
                        viewModel.ViewModels.ForEach(item =>
                            item.EegDocumentViewModel.VideoPosition = message.VideoPosition);
                        break;
                    case NavigationMessageType.TimeBarAutoCale:
                        model.ForEach(item => item.TimeBarViewModel.SetAutoScrollDisabled(message.IsAutoScrollDisabled));
                        break;

                    // These two message types cause no action.
                    case NavigationMessageType.WindowAutoCalib:
                        break;
                    case NavigationMessageType.AmplitudeAutoCalib:
                        break;
                }
            }
            finally
            {
                disableMessages = false;
            }
        }


        /// <summary>
        /// Returns the service id when the removed window was the last in its group and the group
        /// is dropped, otherwise -1. First throws InvalidOperationException when the id is in no
        /// group.
        /// </summary>
        public int RemoveWindow(int windowId)
        {
            var kvp = viewModelDictionary.Where(item => item.Value.ViewModels.Any(v => v.WindowId == windowId))
                .First();
            var serviceId = kvp.Key;
            var viewModel = kvp.Value;

            var vm = viewModel.ViewModels.Find(v => v.WindowId == windowId);
            if (vm == null)
                throw new InvalidOperationException($"can't remove window; windowId {windowId} not found");
            Messenger.Default.Unregister<NavigationMessage>(this, vm.WindowId, OnNavigationMessage);

            viewModel.ViewModels.Remove(vm);
            // Removing the master stops its playback and leaves the group without a master.
            if (ReferenceEquals(viewModel.VideoMaster, vm))
            {
                vm.IsInVideoPlay = false;
                viewModel.VideoMaster = null;
            }

            SetWindowCaptionNumber(serviceId);
            SetVideoCursorVisibility(serviceId);

            if (viewModel.ViewModels.Count == 0)
            {
                viewModelDictionary.Remove(serviceId);
                return serviceId;
            }

            return -1;
        }

        /// <summary>
        /// Throws InvalidOperationException from First when the window id belongs to no group.
        /// </summary>
        public int GetServiceId(int windowId)
        {
            var kvp = viewModelDictionary.Where(item => item.Value.ViewModels.Any(v => v.WindowId == windowId))
                .First();
            var serviceId = kvp.Key;
            return serviceId;
        }

        #region private definition

        /// <summary>
        /// A lone window gets number 0; otherwise windows get 1-based positions in list order, so
        /// three windows get 1, 2 and 3.
        /// </summary>
        private void SetWindowCaptionNumber(int serviceId)
        {
            var vms = viewModelDictionary[serviceId].ViewModels;
            if (vms.Count == 1)
            {
                vms[0].WindowNumber = 0;
                return;
            }

            vms.ForEach(i => i.WindowNumber = vms.IndexOf(i) + 1);
        }

        /// <summary>
        /// The video cursor is shown in every window of the group as soon as any one of them has
        /// active video.
        /// </summary>
        private void SetVideoCursorVisibility(int serviceId)
        {
            var vms = viewModelDictionary[serviceId].ViewModels;
            var isVideoCursorVisible = vms.Any(m => m.IsActiveVideo);
            vms.ForEach(vm => vm.EegDocumentViewModel.ShowVideoCursor = isVideoCursorVisible);
        }

        private void StartStopVideoMasterTimer()
        {
            videoSyncDispatcherTimer.IsEnabled = viewModelDictionary.Values.Any(v => v.VideoMaster != null);
        }

        /// <summary>
        /// One group per service id. The list starts with the first window added, and VideoMaster
        /// is null while no window leads playback.
        /// </summary>
        private sealed class SameServiceViewModel
        {
            public SameServiceViewModel(WindowEegModel windowEegModel)
            {
                ViewModels = new List<WindowEegModel> {windowEegModel};
            }

            public List<WindowEegModel> ViewModels { get; set; }
            public WindowEegModel VideoMaster { get; set; }
        }

        #endregion
    }
}
