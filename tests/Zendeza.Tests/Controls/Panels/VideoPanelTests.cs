/*
 * Drives VideoViewModel only through messenger messages on a window token. The exam's EegService
 * is registered under a service id, and the test records every NavigationMessage the panel sends
 * back on that token. It then sends position, play and render-engine messages to the panel.
 * Dispose undoes both registrations and then disposes the exam.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using Xunit;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Video.Types;
using Zendeza.Controls.Video.ViewModel;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Controls.Panels
{
    [Collection("EegReviewX")]
    public class VideoPanelTests : IDisposable
    {
        /// <summary>
        /// The two ids are equal here but kept apart, because the view model takes the window id
        /// and the service id separately.
        /// </summary>
        private const int WindowId = 31;
        private const int ServiceId = 31;
        private readonly ExamFixture exam = new ExamFixture();
        private readonly List<NavigationMessage> sent = new List<NavigationMessage>();
        private readonly object listener = new object();

        public VideoPanelTests()
        {
            IocServiceContainer.RegisterService(ServiceId, exam.Service);
            Messenger.Default.Register<NavigationMessage>(listener, WindowId, m => sent.Add(m));
        }

        public void Dispose()
        {
            Messenger.Default.Unregister<NavigationMessage>(listener, WindowId, null);
            IocServiceContainer.UnregisterService<EegService>(ServiceId);
            exam.Dispose();
        }

        [Fact]
        public void PanelFollowsThePositionAndPlayOfItsWindow()
        {
            var video = new VideoViewModel(WindowId, ServiceId, null);
            try
            {
                Assert.Equal(exam.Service.GetMultiExamInfoTrace().RecordingBegin, video.RecordingBegin);
                video.IsInVideoPlay = true;
                // Clears what setting play already sent, so only the jump's messages are compared.
                sent.Clear();

                var target = video.RecordingBegin.AddSeconds(12);
                Messenger.Default.Send(NavigationMessage.SetVideoPosition(WindowId, target), WindowId);

                // A jump while playing pauses, moves and plays again, and each step reaches the window.
                Assert.Equal(target, video.VideoPosition);
                Assert.True(video.IsInVideoPlay);
                Assert.Equal(new List<NavigationMessageType> { NavigationMessageType.SetVideoPosition, NavigationMessageType.SetVideoPlay,
                                     NavigationMessageType.SetVideoPosition, NavigationMessageType.SetVideoPlay },
                    sent.ConvertAll(m => m.MessageType));

                // The message names another window while arriving on this token. The panel ignores
                // it and keeps playing.
                Messenger.Default.Send(NavigationMessage.SetVideoPlay(WindowId + 1, false), WindowId);
                Assert.True(video.IsInVideoPlay);
                Messenger.Default.Send(NavigationMessage.SetVideoPlay(WindowId, false), WindowId);
                Assert.False(video.IsInVideoPlay);

                // Sending the render engine enum value itself on the window token switches the
                // panel to the WPF engine.
                Messenger.Default.Send(VideoRenderEngineType.WpfMediaElement, WindowId);
                Assert.True(video.UseWpfRenderEngine);
            }
            finally
            {
                // The view model registers with the default messenger, so it must unregister even
                // when an assertion fails.
                video.UnregisterMessages();
            }
        }
    }
}
