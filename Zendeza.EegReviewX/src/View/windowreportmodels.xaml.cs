/*
 * Lists report model files for picking in a grouped grid and announces the chosen one. The
 * constructor builds SourceList from the report model elements of the given WindowReportModel, and
 * on load the grid is bound to that list and grouped by model type. Opening an item closes the
 * window, then sends a MessageReportModelSelected carrying the item together with the id, service
 * and data context received at construction. Every close, whether through a selection or the bar
 * button, broadcasts a MessageCloseWindow tagged with that id.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Ribbon;
using Zendeza.Controls.Reporting.DataContext;
using Zendeza.EegReviewX.DataContext;
using Zendeza.EegReviewX.Messages;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.ViewModel;
using Zendeza.EegReviewX.ViewModelContracts;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Input;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Interaction logic for WindowReportModels.xaml
    /// </summary>
    /// <remarks>
    /// History:
    /// 27/07/2018 Creata
    /// </remarks>
    public partial class WindowReportModels : DXRibbonWindow, IReport
    {
        #region Costanti
        private static readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        #endregion

        #region Variables
        /// <summary>
        /// Identifies this window in the selection and close messages it sends.
        /// </summary>
        private int ID;
        private ReportService reportInfoService;
        private WindowReportModel reportDataContext;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowReportModels" /> class.
        /// </summary>
        public WindowReportModels(int id, ReportService repInfoService, WindowReportModel dataContext)
        {
            InitializeComponent();
            ID = id;
            reportInfoService = repInfoService;
            reportDataContext = dataContext;
            SourceList = new ObservableCollection<CardWinExplorerFileSource>();
            // The window binds to its own properties, such as SourceList, CurrentItem and
            // OpenDocumentCommand.
            this.DataContext = this;

            // SourceList must exist before this call, because the conversion clears it and fills
            // it in place.
            ConvertToRepModelList(reportDataContext, SourceList);

        }
        #endregion

        #region Public Properties

        public Zendeza.Controls.Reporting.Types.RepOperation tipoOperazione { get; set; }
        public ObservableCollection<CardWinExplorerFileSource> SourceList { get; set; }
        public CardWinExplorerFileSource CurrentItem { get; set; }
        public bool IsClosedFromMainProgram { set; get; }

        #endregion

        #region Commands



        public ICommand OpenDocumentCommand
        {
            get
            {
                // A new command is built on each read; it can run only while an item is selected.
                return new DevExpress.Mvvm.DelegateCommand(() =>
                {
                    OpenDocument(CurrentItem);
                },
                 () =>
                {
                    return CurrentItem != null;
                }
                );
            }
        }
        #endregion

        private void OpenDocument(CardWinExplorerFileSource CurrentItem)
        {
            // Closing first raises the Closed handler, so the MessageCloseWindow for this id is
            // sent before the selection message.
            this.Close();
            Messenger.Default.Send(new MessageReportModelSelected(CurrentItem, ID, reportInfoService, reportDataContext));
        }

        public void ConvertToRepModelList(WindowReportModel vc, ObservableCollection<CardWinExplorerFileSource> sourceModels)
        {
            // With no report model elements the list stays empty, even for a SaveAs operation.
            sourceModels.Clear();
            if (vc.ReportModelElements.Count > 0)
            {
                var firstFileName = vc.ReportModelElements[0].FilePath;

                // For SaveAs, two new-model entries come first, one for the Whole folder and one
                // for the Users folder, both siblings of the first element's folder.
                if (vc.ReportOperation == ReportOperation.SaveAs)
                {
                    // GetFullPath resolves the "..", so a first file in C:\Models\Users gives
                    // C:\Models\Whole followed by the localised new-model name.
                    string newWholeFile = Path.GetFullPath(Path.GetDirectoryName(firstFileName) + @"\..\Whole\" + resMgr.GetString("StrNewModel"));
                    sourceModels.Add(new CardWinExplorerFileSource(newWholeFile, 
                        CardWinExplorerFileSource.TypeElement.File,
                        ReportModelType.Whole,
                        Zendeza.Controls.Reporting.DataContext.CardWinExplorerIconManager.SizeIcon.Medium, 65));

                    string newUserFile = Path.GetFullPath(Path.GetDirectoryName(firstFileName) + @"\..\Users\" + resMgr.GetString("StrNewModel"));
                    sourceModels.Add(new CardWinExplorerFileSource(newUserFile, CardWinExplorerFileSource.TypeElement.File,
                        ReportModelType.User,
                        Zendeza.Controls.Reporting.DataContext.CardWinExplorerIconManager.SizeIcon.Medium, 65));
                }

                foreach (var elem in vc.ReportModelElements)
                    sourceModels.Add(new CardWinExplorerFileSource(elem.FilePath, CardWinExplorerFileSource.TypeElement.File, elem.ModelType, Zendeza.Controls.Reporting.DataContext.CardWinExplorerIconManager.SizeIcon.Medium, 65));
            }
        }

        private void GridModels_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            var field = ((CellValueEventArgs)e).Column.FieldName;
            // Only the TypeModel and TypeBlock columns get localised group headers; "User" and
            // "WholeUsers" are replaced, and every other value keeps the grid's default text.
            if (field == "TypeModel" || field == "TypeBlock")
            {
                var value = ((CellValueEventArgs)e).Value;
                var senderValue = value.ToString();
                switch (senderValue)
                {
                    case "User":
                        e.DisplayText = resMgr.GetString("StrUser");
                        break;
                    case "WholeUsers":
                        e.DisplayText = resMgr.GetString("StrWhole");
                        break;
                }                  
            }
        }

        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Close();
        }

        private void DXRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            GridModels.ItemsSource = SourceList;
            // Clearing existing groups first leaves the type column as the grid's only grouping.
            GridModels.GroupCount = 0;
            GridModels.GroupBy(columnType, false);
        }

        private void DXRibbonWindow_Closed(object sender, EventArgs e)
        {
            // The WindowReport type and the id let listeners tell which window closed.
            Messenger.Default.Send(new MessageCloseWindow() { MessageType = MessageCloseWindowType.WindowReport, WindowId = ID });
        }
    }
}
