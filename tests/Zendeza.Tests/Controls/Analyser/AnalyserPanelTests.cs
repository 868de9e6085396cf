/*
 * Checks how the EEG analyser view model follows the EEG navigation messages sent on Messenger for
 * one window ID, and sends its own message when its cursor moves. The constructor registers the
 * fixture's EegService under ServiceId in IocServiceContainer. It also registers a listener that
 * collects the NavigationMessages sent for WindowId. Dispose undoes both registrations and
 * disposes the fixture. The view model is built with the same two IDs, so it finds the service and
 * hears the messages sent here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Xunit;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.EegAnalyser.ViewModel;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Controls.Analyser
{
    [Collection("EegReviewX")]
    public class AnalyserPanelTests : IDisposable
    {
        private const int WindowId = 42;
        private const int ServiceId = 42;
        private readonly ExamFixture exam = new ExamFixture();
        /// <summary>
        /// Collects every NavigationMessage sent for WindowId, including those the analyser sends;
        /// the test clears it before the action it checks.
        /// </summary>
        private readonly List<NavigationMessage> sent = new List<NavigationMessage>();
        private readonly object listener = new object();

        public AnalyserPanelTests()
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
        public void AnalyserPageFollowsTheEegPageAndTheAnalyserCursorMovesTheEeg()
        {
            var begin = exam.Service.GetMultiExamInfoTrace().RecordingBegin;
            // A 10-second analyser page with 1-second epochs, saved as the only protocol and made
            // current so that LoadAnalyserLayout picks it.
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "Page", GrandEpochPeriod = TimeSpan.FromSeconds(1), PageLength = TimeSpan.FromSeconds(10) };
            exam.Service.AnalyserService.SaveAllSettings(new List<AnalyserProtocol> { protocol }, new List<AnalyserTrendDefinition>(), new List<AnalyserChannel>(),
                new List<FrequencyBand>(), new List<AnalyserIndexDefinition>());
            IocServiceContainer.GetService<ISettingsService>().SetCurrentAnalyserProtocolId(protocol.ID);

            var analyser = new EegAnalyserViewModel(WindowId, ServiceId, null, false);
            try
            {
                analyser.IsClosed = false;
                analyser.LoadAnalyserLayout();
                Assert.Equal((protocol.ID, TimeSpan.FromSeconds(10)), (analyser.AnalyserProtocol.ID, analyser.AnalyserPageLength));

                // the EEG page (2 s) moves past the analyser page: the analyser page ends with it; back before it: the analyser page starts with it
                Messenger.Default.Send(NavigationMessage.SetPageLength(WindowId, TimeSpan.FromSeconds(2)), WindowId);
                // Worked example: the EEG page at +30 s with 2 s length ends at +32 s, past the
                // analyser page; the 10 s analyser page is moved to end there, so it begins at 32
                // − 10 = +22 s, and the cursor goes to the EEG page begin at +30 s.
                Messenger.Default.Send(NavigationMessage.SetPageBegin(WindowId, begin.AddSeconds(30)), WindowId);
                Assert.Equal((begin.AddSeconds(22), begin.AddSeconds(30)), (analyser.AnalyserPageBegin, analyser.CursorPosition));
                // +5 s lies before the analyser page that starts at +22 s, so the analyser page
                // now begins at +5 s together with the cursor.
                Messenger.Default.Send(NavigationMessage.SetPageBegin(WindowId, begin.AddSeconds(5)), WindowId);
                Assert.Equal((begin.AddSeconds(5), begin.AddSeconds(5)), (analyser.AnalyserPageBegin, analyser.CursorPosition));

                // linked to the time bar, the analyser page takes the overview interval of the window
                Messenger.Default.Send(NavigationMessage.SetAnalyserPageLength(WindowId, TimeSpan.FromSeconds(20)), WindowId);
                // The 20 s overview length is not applied while the link is off, but it is taken
                // up as soon as the link is switched on.
                Assert.Equal(TimeSpan.FromSeconds(10), analyser.AnalyserPageLength);
                analyser.LinkPageLengthToTimebarOverviewInterval = true;
                Assert.Equal(TimeSpan.FromSeconds(20), analyser.AnalyserPageLength);

                // a click in the analyser moves the EEG page there
                sent.Clear();
                analyser.CursorPosition = begin.AddSeconds(12);
                // Setting the cursor sends exactly one SetPageBegin for the window, at the
                // cursor's time.
                Assert.Equal(begin.AddSeconds(12), sent.Single(m => m.MessageType == NavigationMessageType.SetPageBegin).PageBegin);
            }
            finally
            {
                // Unregistered in finally because Messenger.Default is shared, and a view model
                // left registered would react to later tests' messages.
                analyser.UnregisterMessages();
            }
        }
    }
}
