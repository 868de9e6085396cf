/*
 * Provides the shared state and flow for export view models. The constructor resolves the visit
 * service for serviceId, subscribes to file changes and navigation messages for windowId, and
 * loads data through the derived Reload. Bindable flags describe whether the export tab is visible
 * and expanded. Each flag change requests an estimate, which is queued only when every flag is
 * set. Estimates and exports each run on their own task chain, so calls within a chain run in
 * order.
 */
using System;
using System.Threading.Tasks;
using System.Resources;
using System.Reflection;

using Common.Logging;

using DevExpress.Mvvm;

using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Export.ViewModel
{
    public abstract class ExportViewModelBase : ViewModelBase, ISupportParentViewModel, IFinalizeMessenger, IDisposable
    {
        #region Fields

        internal static readonly ILog log = LogManager.GetLogger("filelogger");

        internal readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        internal readonly int windowId, serviceId;
        /// <summary>
        /// Stays false until a derived constructor sets it, which blocks estimates started by
        /// setters during construction.
        /// </summary>
        internal bool _enableEstimation = false;
        internal readonly EegService visitService;

        /// <summary>
        /// Tails of the export and estimation task chains. Each new task is chained after the
        /// current tail, and derived code compares the tail's Id with the running task to spot the
        /// newest estimation.
        /// </summary>
        internal Task lastProcessTask = null;
        internal Task lastEstimationTask = null;

        /// <summary>
        /// The current page window, kept up to date by navigation messages and used for page-mode
        /// intervals.
        /// </summary>
        internal DateTime pageBegin;
        internal TimeSpan pageLength;

        #endregion Fields

        internal abstract void Reload();
        internal abstract void ProcessTask(string filePath, Messages.ExportStartMessage msg = null);
        internal abstract void EstimationTask();

        #region Properties

        #region Bindable

        public bool EnableEstimation { get { return GetProperty(() => EnableEstimation); } set { SetProperty(() => EnableEstimation, value, ExecuteCommandEstimate); } }

        public bool FileDetailsExpanded { get { return GetProperty(() => FileDetailsExpanded); } set { SetProperty(() => FileDetailsExpanded, value, ExecuteCommandEstimate); } }
        /// <summary>
        /// Selecting the tab reloads the data first, so the estimate that follows uses current
        /// definitions. Deselecting only requests an estimate, which the gate then blocks.
        /// </summary>
        public bool TabSelected
        {
            get { return GetProperty(() => TabSelected); }
            set
            {
                SetProperty(() => TabSelected, value,
                    () =>
                    {
                        if (value) Reload();
                        ExecuteCommandEstimate();
                    });
            }
        }
        public bool BackstageOpen
        {
            get { return GetProperty(() => BackstageOpen); }
            set
            {
                SetProperty(() => BackstageOpen, value, ExecuteCommandEstimate);
            }
        }
        public bool Estimating { get { return GetProperty(() => Estimating); } internal set { SetProperty(() => Estimating, value); } }
        public int Progress { get { return GetProperty(() => Progress); } internal set { SetProperty(() => Progress, value); } }

        #endregion Bindable

        #region Non Bindable

        /// <summary>
        /// Each read creates a new command bound to the derived export method.
        /// </summary>
        public DelegateCommand CommandProcess { get { return new DelegateCommand(ExecuteCommandProcess); } }

        #endregion Non Bindable

        #endregion Properties

        #region Interfaces

        public ExportViewModelBase(int windowId, int serviceId, object parentViewModel)
        {
            this.windowId = windowId;
            this.serviceId = serviceId;
            ((ISupportParentViewModel)this).ParentViewModel = parentViewModel;

            // visitService must be assigned before Reload, because derived Reload implementations
            // read it.
            visitService = IocServiceContainer.GetService<EegService>(this.serviceId);
            visitService.EegFileChanged += OnFileChanged;
            visitService.EventFileChanged += OnFileChanged;

            // This is a virtual call made before the derived constructor body runs, so it must
            // rely only on state set in this constructor.
            Reload();
            // The windowId token limits delivery to navigation messages sent for this window.
            Messenger.Default.Register<NavigationMessage>(this, windowId, OnNavigationMessage);
        }

        public virtual void UnregisterMessages()
        {
            Messenger.Default.Unregister<NavigationMessage>(this, windowId, OnNavigationMessage);
        }

        public abstract void ExecuteCommandProcess();

        /// <summary>
        /// Only the file-change subscriptions are removed here. Messenger registration is removed
        /// separately by UnregisterMessages.
        /// </summary>
        public virtual void Dispose()
        {
            visitService.EegFileChanged -= OnFileChanged;
            visitService.EventFileChanged -= OnFileChanged;
        }

        #region Registered Message Handling

        /// <summary>
        /// Data is refreshed only while the tab is shown, and TabSelected reloads on its own when
        /// the tab is later selected.
        /// </summary>
        private void OnFileChanged(object sender, EventArgs e)
        {
            if (BackstageOpen && TabSelected)
            {
                Reload();
                ExecuteCommandEstimate();
            }
        }

        /// <summary>
        /// Page start and page length arrive in separate messages, so each one updates only its own
        /// field.
        /// </summary>
        private void OnNavigationMessage(NavigationMessage message)
        {
            switch (message.MessageType)
            {
                case NavigationMessageType.ChangeCurrentPageBehaviour:
                    pageBegin = message.PageBegin;
                    break;
                case NavigationMessageType.ChangeWindowLength:
                    pageLength = message.PageLength;
                    break;
            }
        }

        #endregion Registered Message Handling

        public void ExecuteCommandEstimate()
        {
            // All five flags must be true. Estimating is set before queueing, and it is cleared
            // only by the newest estimation task.
            if (_enableEstimation && EnableEstimation && BackstageOpen && TabSelected && FileDetailsExpanded)
            {
                Estimating = true;
                if (lastEstimationTask == null)
                {
                    lastEstimationTask = Task.Run(() => EstimationTask());
                }
                else
                {
                    lastEstimationTask = lastEstimationTask.ContinueWith(t => EstimationTask());
                }
            }
        }

        #endregion Interfaces
    }
}
