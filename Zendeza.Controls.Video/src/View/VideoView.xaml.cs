/*
 * Keeps a MediaElement in step with a view model that owns the timeline. DataContextChanged hooks
 * PropertyChanged, and every change to position, segment list, play state, speed or engine is
 * routed to Seek, SetPlay or ShowEngine. Seek maps an absolute time to a segment and an offset
 * inside it, loading a new source only when the segment changes. While playing, a timer writes the
 * element's position back into VideoPosition, and updatingPosition stops that write from causing
 * another seek. When a segment ends, the player moves VideoPosition to the next segment's start,
 * which flows through Seek again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AxDVPLAYLib;
using Zendeza.Controls.Video.ExtensionMethods;
using Zendeza.Controls.Video.Resources;
using Zendeza.Controls.Video.ViewModel;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.Video.View
{
    /// <summary>
    /// Player of the video panel. It shows the video segment that holds the view model's VideoPosition at that
    /// position, plays and pauses with IsInVideoPlay at SpeedRatio, moves VideoPosition while it plays and goes
    /// on to the next segment at the end of one. The WPF MediaElement renders; when the view model asks for the
    /// DvPlay engine, the DvPlay ActiveX is hosted instead.
    /// </summary>
    public partial class VideoView : UserControl
    {
        /// <summary>
        /// Cycle used by the speed button. For example, 1 sits at index 2 and moves to 2, while 4
        /// wraps to 0.25. A ratio that is not in the array gives IndexOf -1, so the next value is
        /// 0.25.
        /// </summary>
        private static readonly double[] speedRatios = { 0.25, 0.5, 1, 2, 4 };

        /// <summary>
        /// While playing, VideoPosition advances in steps of about 200 ms.
        /// </summary>
        private readonly DispatcherTimer positionTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        private VideoViewModel viewModel;
        /// <summary>
        /// The segment currently loaded into the MediaElement, or null when no segment covers the
        /// position. Seek compares its Source to decide whether a reload is needed.
        /// </summary>
        private VideoInfo currentVideo;
        /// <summary>
        /// Set only while the timer writes VideoPosition, so the matching PropertyChanged does not
        /// seek the element to the position it already has.
        /// </summary>
        private bool updatingPosition;

        public VideoView()
        {
            InitializeComponent();
            positionTimer.Tick += PositionTimer_Tick;
        }

        /// <summary>
        /// Unhooks the old view model before hooking the new one, so a replaced view model no
        /// longer drives the player, and then brings the engine, position and speed into step.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
            viewModel = DataContext as VideoViewModel;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
                ShowEngine();
                Seek(viewModel.VideoPosition);
                mediaElement.SpeedRatio = viewModel.SpeedRatio;
            }
        }

        /// <summary>
        /// Stops the timer and playback; the view model's IsInVideoPlay is left as it is.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            positionTimer.Stop();
            mediaElement.Stop();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Without this check, every timer tick would seek the element back to its own
                // position.
                case nameof(VideoViewModel.VideoPosition):
                    if (!updatingPosition)
                    {
                        Seek(viewModel.VideoPosition);
                    }
                    break;
                case nameof(VideoViewModel.VideoInfos):
                    // Clearing the segment forces Seek to reload the source, even when the new
                    // list holds a segment with the same Source.
                    currentVideo = null;
                    Seek(viewModel.VideoPosition);
                    break;
                case nameof(VideoViewModel.IsInVideoPlay):
                    SetPlay(viewModel.IsInVideoPlay);
                    break;
                case nameof(VideoViewModel.SpeedRatio):
                    mediaElement.SpeedRatio = viewModel.SpeedRatio;
                    break;
                case nameof(VideoViewModel.UseWpfRenderEngine):
                case nameof(VideoViewModel.HideActiveXControl):
                    ShowEngine();
                    break;
            }
        }

        /// <summary>
        /// For example, with a segment Begin of 10:00:00 and a position of 10:00:05, the media
        /// Position becomes 5 s. A position that no segment covers shows the no-video message and
        /// unloads the source.
        /// </summary>
        private void Seek(DateTime position)
        {
            var video = viewModel.VideoInfos.GetCurrentVideoFromDateTime(position);
            if (video == null || video.Source == null)
            {
                currentVideo = null;
                mediaElement.Stop();
                mediaElement.Source = null;
                textMessage.Text = ControlsVideoResource.NoVideo;
                textMessage.Visibility = Visibility.Visible;
                return;
            }

            textMessage.Visibility = Visibility.Collapsed;
            // Within the same segment only Position changes, so stepping or scrubbing does not
            // reopen the file.
            if (currentVideo == null || currentVideo.Source != video.Source)
            {
                currentVideo = video;
                mediaElement.Source = video.Source;
                if (!viewModel.IsInVideoPlay)
                {
                    // The first frame shows only once the media is opened.
                    mediaElement.Play();
                    mediaElement.Pause();
                }
            }
            mediaElement.Position = position - video.Begin;
            // Reapplies the play state, so a seek made while playing carries on playing from the
            // new point.
            SetPlay(viewModel.IsInVideoPlay);
        }

        /// <summary>
        /// With no segment loaded, only the timer is stopped and IsInVideoPlay keeps its value.
        /// </summary>
        private void SetPlay(bool play)
        {
            if (currentVideo == null)
            {
                positionTimer.Stop();
                return;
            }
            if (play)
            {
                mediaElement.Play();
                positionTimer.Start();
            }
            else
            {
                mediaElement.Pause();
                positionTimer.Stop();
            }
        }

        private void PositionTimer_Tick(object sender, EventArgs e)
        {
            if (viewModel == null || currentVideo == null)
            {
                return;
            }
            updatingPosition = true;
            try
            {
                // Maps back to absolute time. For example, Begin 10:00:00 plus a Position of 7.4 s
                // gives 10:00:07.4.
                viewModel.VideoPosition = currentVideo.Begin + mediaElement.Position;
            }
            finally
            {
                updatingPosition = false;
            }
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            var next = viewModel?.VideoInfos.GetNextVideo(currentVideo);
            if (next == null)
            {
                viewModel.IsInVideoPlay = false;
                return;
            }
            // Setting VideoPosition goes through PropertyChanged to Seek, which loads the next
            // segment and keeps the current play state.
            viewModel.VideoPosition = next.Begin;
        }

        private void MediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Stops the timer, but IsInVideoPlay in the view model stays as it was.
            positionTimer.Stop();
            textMessage.Text = ControlsVideoResource.StrMessageWpfMediaElementFailed;
            textMessage.Visibility = Visibility.Visible;
        }

        private void ShowEngine()
        {
            // DvPlay is used only when the view model asks for neither the WPF engine nor a hidden
            // ActiveX.
            bool useDvPlay = viewModel != null && !viewModel.UseWpfRenderEngine && !viewModel.HideActiveXControl;
            // The ActiveX is created once and then kept in dvPlayHost for later switches.
            if (useDvPlay && dvPlayHost.Child == null)
            {
                try
                {
                    var player = new AxDvPlay();
                    player.CreateControl();
                    dvPlayHost.Child = player;
                }
                catch (Exception)
                {
                    // The DvPlay player is not installed: the MediaElement goes on rendering.
                    useDvPlay = false;
                }
            }
            // Exactly one of the two renderers is visible at any time.
            dvPlayHost.Visibility = useDvPlay ? Visibility.Visible : Visibility.Collapsed;
            mediaElement.Visibility = useDvPlay ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Goes through VideoPosition, so a step works the same way whether playback is paused or
        /// running.
        /// </summary>
        private void MoveBy(TimeSpan offset)
        {
            if (viewModel != null)
            {
                viewModel.VideoPosition = viewModel.VideoPosition + offset;
            }
        }

        private void ButtonPreviousSec_Click(object sender, RoutedEventArgs e) => MoveBy(TimeSpan.FromSeconds(-1));

        private void ButtonNextSec_Click(object sender, RoutedEventArgs e) => MoveBy(TimeSpan.FromSeconds(1));

        /// <summary>
        /// Steps back by one frame of the view model's FrameDuration.
        /// </summary>
        private void ButtonPreviousFrame_Click(object sender, RoutedEventArgs e) => MoveBy(-viewModel.FrameDuration);

        private void ButtonNextFrame_Click(object sender, RoutedEventArgs e) => MoveBy(viewModel.FrameDuration);

        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.IsInVideoPlay = false;
            }
        }

        private void ButtonSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel == null)
            {
                return;
            }
            int index = Array.IndexOf(speedRatios, viewModel.SpeedRatio);
            viewModel.SpeedRatio = speedRatios[(index + 1) % speedRatios.Length];
        }

        private void ButtonSpeedNormal_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.SpeedRatio = 1;
            }
        }

        /// <summary>
        /// Does nothing when no segment is loaded; otherwise it hands the segment's local file path
        /// to the progress view model.
        /// </summary>
        private void ButtonIndexing_Click(object sender, RoutedEventArgs e)
        {
            if (currentVideo == null || currentVideo.Source == null)
            {
                return;
            }
            var window = new Window
            {
                Title = ControlsVideoResource.PleaseWait,
                Owner = Window.GetWindow(this),
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new VideoTrimProgressView()
            };
            ((VideoTrimProgressView)window.Content).DataContext = new VideoTrimProgressViewModel(currentVideo.Source.LocalPath);
            // Blocks until the progress window is closed.
            window.ShowDialog();
        }
    }
}
