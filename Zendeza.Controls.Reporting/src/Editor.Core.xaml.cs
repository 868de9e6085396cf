/*
 * Hosts the report editor: a ribbon, a grid of template and block cards and a rich-edit document,
 * all placed in code inside Root. The constructor must run InitializeComponent, then create the
 * view model, then call BuildView, because BuildView reads the named fields by reflection and
 * binds to the view model's commands and properties. Host values arrive through dependency
 * properties and their callbacks, and the view model's events come back as actions on
 * richEditControl1. Operation and the view model's tipoOperazione are mirrored in both directions.
 * selectionToBlock carries a copied selection from CopyToBlock to ModifyBlock, and a one-minute
 * timer keeps the report's file lock alive until Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Ribbon;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Services;
using DevExpress.XtraRichEdit.Services.Implementation;
using Microsoft.Win32;
using Zendeza.Controls.Reporting.ComplexTypes;
using Zendeza.Controls.Reporting.Messages;
using Zendeza.Controls.Reporting.Objects;
using Zendeza.Controls.Reporting.Services;
using Zendeza.Controls.Reporting.Services.InsertFieldsWindow;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Controls.Reporting.ValueConverters;
using Zendeza.Controls.Reporting.ViewModel;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.FileOperations.FileLock;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Settings;

namespace Zendeza.Controls.Reporting
{
    /// <summary>
    /// Main part of the report editor: it builds the view (ribbon, template and block browser, rich-edit
    /// control), keeps the view model in step with the dependency properties the host sets, registers the
    /// editor's command and keyboard services and acts on the document for the view model's events.
    /// </summary>
    public sealed partial class Editor : UserControl, IDisposable, IKeyboardManagement
    {
        /// <summary>Ribbon groups and the items each holds (items of drop-down buttons are listed flat).</summary>
        private static readonly string[] RibbonLayout =
        {
            "pageFile: grpExit biExit | grpFileCommon biFileSave biExportPDF biFileQuickPrint biFilePrint biEditUndo biEditRedo | grpFileOptions biSetUp",
            "pageHL7:",
            "pageHome: grpHomeClipboard biEditPaste biEditCut biEditCopy biEditPasteSpecial"
                + " | grpHomeFont biFormatFontName biFormatFontSize biFormatIncreaseFontSize biFormatDecreaseFontSize biFormatClearFormatting"
                + " biFormatFontBold biFormatFontItalic biFormatFontUnderline biFormatFontDoubleUnderline biFormatFontStrikeout biFormatFontDoubleStrikeout"
                + " biFormatFontSuperscript biFormatFontSubscript biEditMakeUpperCase biEditMakeLowerCase biEditToggleCase biFormatFontBackColor biFormatFontForeColor"
                + " | grpHomeParagraph biFormatBulletedList biFormatNumberingList biFormatMultilevelList biFormatDecreaseIndent biFormatIncreaseIndent biViewShowWhitespace"
                + " biFormatParagraphAlignLeft biFormatParagraphAlignCenter biFormatParagraphAlignRight biFormatParagraphAlignJustify biFormatParagraphLineSpacingSingle"
                + " biFormatParagraphLineSpacingSesquialteral biFormatParagraphLineSpacingDouble biFormatParagraphLineSpacingCustomize biFormatParagraphAddSpacingBefore"
                + " biFormatParagraphRemoveSpacingBefore biFormatParagraphAddSpacingAfter biFormatParagraphRemoveSpacingAfter biFormatParagraphBackColor"
                + " | grpHomeStyles biGalleryStyle | grpHomeEditing biEditFind biEditReplace",
            "pageInsert: grpInsertPages biInsertPageBreak | grpInsertTables biInsertTable | grpInsertIllustrations biInsertPicture biInsertFloatingPicture"
                + " | grpInsertLinks biInsertBookmark biInsertHyperlink | grpInsertHeaderFooter biInsertHeader biInsertFooter biInsertPageNumber biInsertPageCount"
                + " | grpInsertText biInsertTextBox | grpInsertSymbols biInsertSymbol"
                + " | grpMailMergeWriteInsertFields biMailMergeInsertFieldPlaceholder biMailMergeViewMergedData biMailMergeShowAllFieldCodes biMailMergeShowAllFieldResults"
                + " biFieldsPreview biFieldsVisible | grpInsertDateTime biInsertDateTime | grpInsertBlock biInsertBlock biCopyToBlock",
            "pagePageLayout: grpPageLayoutPageSetup biPageLayoutNormalMargins biPageLayoutNarrowMargins biPageLayoutModerateMargins biPageLayoutWideMargins"
                + " biPageLayoutPageMarginsOptions biPageLayoutPortraitOrientation biPageLayoutLandscapeOrientation biPageLayoutSizeList biPageLayoutPagePaperOptions"
                + " biPageLayoutOneColumn biPageLayoutTwoColumns biPageLayoutThreeColumns biPageLayoutColumnsOptions biInsertColumnBreak biInsertSectionBreakNextPage"
                + " biInsertSectionBreakContinuous biInsertSectionBreakEvenPage biInsertSectionBreakOddPage biPageLayoutLineNumberingNone biPageLayoutLineNumberingContinuous"
                + " biPageLayoutLineNumberingRestartNewPage biPageLayoutLineNumberingRestartNewSection biFormatParagraphSuppressLineNumbers biPageLayoutLineNumberingOptions"
                + " | grpPageLayoutPageBackground biPageLayoutPageColor",
            "pageView: grpViewDocumentViews biViewDraft biViewPrintLayout biViewSimple | grpViewShow biViewHorizontalRuler biViewVerticalRuler"
                + " | grpViewZoom biViewZoomOut biViewZoomIn biZoomComboBox biZoomTrackBar | WindowsGroup",
            "pageHeaderFooterToolsDesign: grpHeaderFooterToolsDesignNavigation biGoToHeader biGoToFooter biHeaderFooterGoToPrevious biHeaderFooterGoToNext biHeaderFooterLinkToPrevious"
                + " | grpHeaderFooterToolsDesignOptions biHeaderFooterDifferentFirstPage biHeaderFooterDifferentOddEvenPages | grpHeaderFooterToolsDesignClose biHeaderFooterClose",
            "pageTableToolsDesign: grpTableToolsDesignTableStyles biTableChangeCellsShading | grpTableToolsDesignDrawBorders biTableToggleBottomBorder biTableToggleTopBorder"
                + " biTableToggleLeftBorder biTableToggleRightBorder biTableResetAllBorders biTableToggleAllBorders biTableToggleOutsideBorder biTableToggleInsideBorder"
                + " biTableToggleInsideHorizontalBorder biTableToggleInsideVerticalBorder biTableChangeCellsBorderColor",
            "pageTableToolsLayout: grpTableToolsLayoutTable biTableSelectCell biTableSelectColumn biTableSelectRow biTableSelect biTableToggleShowGridlines biTableProperties"
                + " | grpTableToolsLayoutRowsColumns biTableDeleteCell biTableDeleteColumn biTableDeleteRow biTableDelete biTableInsertRowAbove biTableInsertRowBelow"
                + " biTableInsertColumnToLeft biTableInsertColumnToRight | grpTableToolsLayoutMerge biTableInsertCells biTableMergeCells biTableSplitCells biTableSplit"
                + " | grpTableToolsLayoutCellSize biToggleTableAutoFitContents biToggleTableAutoFitWindow biToggleTableFixedColumnWidth"
                + " | grpTableToolsLayoutAlignment biTableToggleCellsTopLeftAlignment biTableToggleCellsMiddleLeftAlignment biTableToggleCellsBottomLeftAlignment"
                + " biTableToggleCellsTopCenterAlignment biTableToggleCellsMiddleCenterAlignment biTableToggleCellsBottomCenterAlignment biTableToggleCellsTopRightAlignment"
                + " biTableToggleCellsMiddleRightAlignment biTableToggleCellsBottomRightAlignment biTableOptions",
            "pagePictureToolsFormat: grpPictureToolsFormatShapeStyles biPictureShapeFillColor biPictureShapeOutlineColor"
                + " | grpPictureToolsFormatArrange biPictureWrapTextSquare biPictureWrapTextTight biPictureWrapTextThrough biPictureWrapTextTopAndBottom biPictureWrapTextBehind"
                + " biPictureWrapTextInFrontOf biPictureTopLeftAlignment biPictureTopCenterAlignment biPictureTopRightAlignment biPictureMiddleLeftAlignment"
                + " biPictureMiddleCenterAlignment biPictureMiddleRightAlignment biPictureBottomLeftAlignment biPictureBottomCenterAlignment biPictureBottomRightAlignment"
                + " biPictureBringForward biPictureBringToFront biPictureBringInFrontOfText biPictureSendBackward biPictureSendToBack biPictureSendBehindText"
        };

        /// <summary>
        /// Lock on the open report's file. The timer re-acquires it, MoveReportFile moves it along
        /// with the file, and Dispose releases it and sets it to null.
        /// </summary>
        private IFileLock fileLock;
        /// <summary>
        /// Static, so every Editor shares one value, and each non-design constructor overwrites it.
        /// It is used as the caption of the editor's message boxes.
        /// </summary>
        private static string applicationName;
        private DelegateCommand<object> commandRibbonActivateWindow;
        /// <summary>
        /// Read in FieldsPropertyChangedCallback after PrepareLocalizedFieldsDataSource has run.
        /// Each tuple becomes one insertable field, with Item1 as its name and Item2 as its
        /// content.
        /// </summary>
        private List<Tuple<string, string>> pDictionaryMergeResult;
        /// <summary>
        /// A single instance serves two purposes: it is attached as a behavior in the constructor,
        /// and it is the dialog the insert-field button opens, with its list refreshed whenever
        /// Fields changes.
        /// </summary>
        private readonly InsertFieldsWindowService insertFieldsWindowService = new InsertFieldsWindowService();
        /// <summary>
        /// Interval of 60,000 ms. System.Timers.Timer raises Elapsed on a thread-pool thread, not
        /// on the WPF dispatcher thread.
        /// </summary>
        private readonly System.Timers.Timer lockRefreshTimer = new System.Timers.Timer(TimeSpan.FromMinutes(1).TotalMilliseconds);
        /// <summary>
        /// Makes RegisterRichEditServices run only once, although it is called from Loaded, from
        /// the view model's richeditLoaded event and before every RunCommand.
        /// </summary>
        private bool servicesRegistered;
        /// <summary>
        /// RTF of the selection waiting to be written to a block. It is null when nothing is
        /// pending, and it is cleared only after a write succeeds.
        /// </summary>
        private string selectionToBlock;

        public Editor()
        {
            // Must come before BuildView, which reads ribbon and grid fields through Named and
            // would get nulls otherwise.
            InitializeComponent();
            // Created and set as DataContext before BuildView, because BuildView takes command
            // objects from ViewModel and sets Bindings ("SourceList", "tipoOperazione") that
            // resolve against the DataContext.
            ViewModel = new EditorViewModel();
            DataContext = ViewModel;
            // In the designer no service container is queried, so applicationName keeps whatever
            // value it had before.
            if (!DesignerProperties.GetIsInDesignMode(this))
                applicationName = IocServiceContainer.GetService<ISettingsService>().GetApplicationName();

            BuildView();
            // Attached to this control so that services the view model looks up, such as message
            // boxes and the insert-fields dialog, are bound to this view.
            Interaction.GetBehaviors(this).Add(new DXMessageBoxService());
            Interaction.GetBehaviors(this).Add(insertFieldsWindowService);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.formatFontBackColorEditValueChanged += ViewModel_FormatFontBackColorEditValueChanged;
            // A second registration path besides Loaded; the servicesRegistered flag stops the
            // services from being replaced twice.
            ViewModel.richeditLoaded += (s, e) => RegisterRichEditServices();
            ViewModel.richEditCustomizeMergeFields += richEditControl1_CustomizeMergeFields;
            ViewModel.ExportPDF += ViewModel_ExportPDF;
            ViewModel.RequestClose += (s, e) => Window.GetWindow(this)?.Close();
            // "g" is the general short date and short time pattern of the current culture,
            // inserted as plain text at the caret.
            ViewModel.InsertDateTime += (s, e) => richEditControl1.Document.InsertText(richEditControl1.Document.CaretPosition, DateTime.Now.ToString("g"));
            ViewModel.ShowFieldsVisible += ViewModel_ShowFieldsVisible;
            ViewModel.ShowFieldsCode += (s, e) => ShowFieldResults(false);
            ViewModel.ShowFieldsResult += (s, e) => ShowFieldResults(true);
            ViewModel.InsertBlock += (s, e) => InsertBlockFile(e.path);
            ViewModel.CopyToBlock += ViewModel_CopyToBlock;
            ViewModel.ModifyBlock += ViewModel_ModifyBlock;
            // The numbers select the message SendHl7Export builds: 0 flag, 1 PDF, 2 text.
            ViewModel.Hl7ExportFlag += (s, e) => SendHl7Export(0);
            ViewModel.Hl7ExportPDF += (s, e) => SendHl7Export(1);
            ViewModel.Hl7ExportTXT += (s, e) => SendHl7Export(2);

            lockRefreshTimer.Elapsed += (s, e) =>
            {
                // The lock is renewed only while the view model reports exclusive access. Without
                // exclusive access the timer still ticks but does nothing.
                if (!ViewModel.NotExclusiveAccess)
                    fileLock?.TryAcquireLock();
            };
            lockRefreshTimer.Start();
        }

        /// <summary>
        /// Created once in the constructor and never replaced. Every dependency-property callback
        /// below writes into this same instance.
        /// </summary>
        public EditorViewModel ViewModel { get; private set; }

        #region Dependency property wrappers

        public string ResourceConnectionString
        {
            get { return (string)GetValue(ResourceConnectionStringProperty); }
            set { SetValue(ResourceConnectionStringProperty, value); }
        }

        public Guid ResourceID
        {
            get { return (Guid)GetValue(ResourceIDProperty); }
            set { SetValue(ResourceIDProperty, value); }
        }

        public int PatientID
        {
            get { return (int)GetValue(PatientIDProperty); }
            set { SetValue(PatientIDProperty, value); }
        }

        public bool XMLInterface
        {
            get { return (bool)GetValue(XMLInterfaceProperty); }
            set { SetValue(XMLInterfaceProperty, value); }
        }

        public bool IsAnonymized
        {
            get { return (bool)GetValue(IsAnonymizedProperty); }
            set { SetValue(IsAnonymizedProperty, value); }
        }

        public bool IsRibbonMinimized
        {
            get { return (bool)GetValue(IsRibbonMinimizedProperty); }
            set { SetValue(IsRibbonMinimizedProperty, value); }
        }

        public bool BookMarkVisibility
        {
            get { return (bool)GetValue(BookMarkVisibilityProperty); }
            set { SetValue(BookMarkVisibilityProperty, value); }
        }

        public bool BookMarkWhatToShow
        {
            get { return (bool)GetValue(BookMarkWhatToShowProperty); }
            set { SetValue(BookMarkWhatToShowProperty, value); }
        }

        public bool ShowFileInformationWindow
        {
            get { return (bool)GetValue(ShowFileInformationWindowProperty); }
            set { SetValue(ShowFileInformationWindowProperty, value); }
        }

        public bool ShowExamInformationWindow
        {
            get { return (bool)GetValue(ShowExamInformationWindowProperty); }
            set { SetValue(ShowExamInformationWindowProperty, value); }
        }

        public int ID
        {
            get { return (int)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }

        public RepOperation Operation
        {
            get { return (RepOperation)GetValue(OperationProperty); }
            set { SetValue(OperationProperty, value); }
        }

        public RepFields Fields
        {
            get { return (RepFields)GetValue(FieldsProperty); }
            set { SetValue(FieldsProperty, value); }
        }

        /// <summary>
        /// Like the callbacks that follow, this forwards the new value unchanged to the view-model
        /// property of the same meaning; the pattern check skips any other DependencyObject.
        /// </summary>
        private static void ResourceIDPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.ResourceID = (Guid)e.NewValue;
        }

        private static void PatientIDPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.PatientID = (int)e.NewValue;
        }

        private static void XMLInterfacePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.XMLInterface = (bool)e.NewValue;
        }

        private static void IsAnonymizedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.IsAnonymized = (bool)e.NewValue;
        }

        private static void IsRibbonMinimizedPropertyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.IsRibbonMinimized = (bool)e.NewValue;
        }

        private static void BookMarkVisibilityPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.BookMarkVisibility = (bool)e.NewValue;
        }

        private static void BookMarkWhatToShowPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.BookMarkWhatToShow = (bool)e.NewValue;
        }

        private static void ShowFileInformationWindowPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.ShowFileInformationWindow = (bool)e.NewValue;
        }

        private static void ShowExamInformationWindowPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.ShowExamInformationWindow = (bool)e.NewValue;
        }

        private static void IDPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Editor editor)
                editor.ViewModel.ID = (int)e.NewValue;
        }

        private static void OperationPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The inequality check ends the round trip with ViewModel_PropertyChanged. For
            // example, when the view model sets SaveBlocks, Operation becomes SaveBlocks, this
            // callback then finds the values equal and does not write tipoOperazione again.
            if (d is Editor editor && editor.ViewModel.tipoOperazione != (RepOperation)e.NewValue)
                editor.ViewModel.tipoOperazione = (RepOperation)e.NewValue;
        }

        /// <summary>The values merged into the document: the view model's field list, the merge data and the insert-fields list.</summary>
        private static void FieldsPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = d as Editor;
            var fields = e.NewValue as RepFields;
            // A null RepFields, or a sender other than an Editor, leaves the earlier field list,
            // merge data and dialog list in place.
            if (editor == null || fields == null)
                return;
            // The view model always sees a list of exactly one RepFields, and it is set before the
            // two view-model calls that follow.
            editor.ViewModel.fieldsList = new List<RepFields> { fields };
            editor.ViewModel.mergeFieldsNamesInfo = editor.ViewModel.CreateMergeFieldsNamesInfo();
            // The single merge record is an ExpandoObject, so its member names can be chosen at
            // run time (see AddProperty).
            dynamic mergeData = new ExpandoObject();
            editor.PrepareLocalizedFieldsDataSource(mergeData, editor.ViewModel);
            // A list with one element gives the mail merge exactly one record, and that record is
            // what merged data views show.
            editor.richEditControl1.Options.MailMerge.DataSource = new List<object> { mergeData };
            // pDictionaryMergeResult has to be filled by this point. Name and Content of each
            // ReportField come from Item1 and Item2 of the same tuple.
            editor.insertFieldsWindowService.FieldsList =
                editor.pDictionaryMergeResult.Select(f => new ReportField { Name = f.Item1, Content = f.Item2 }).ToList();
        }

        /// <summary>
        /// ExpandoObject implements IDictionary&lt;string, object&gt;, so this cast adds a member
        /// named at run time. Writing the same name again replaces the earlier value instead of
        /// adding a duplicate.
        /// </summary>
        private void AddProperty(dynamic obj, string name, object value)
        {
            ((IDictionary<string, object>)obj)[name] = value;
        }

        #endregion

        #region View

        /// <summary>The view: ribbon on top, below it the template and block browser or the document, by mode.</summary>
        private void BuildView()
        {
            // Receives every page that is not contextual. The contextual pages go into their own
            // tool categories further down.
            var category = new RibbonDefaultPageCategory();
            foreach (string pageLine in RibbonLayout)
            {
                // Part 0 is the page field and part 1 holds the groups. For example, "pageFile:
                // grpExit biExit | grpFileCommon ..." gives page pageFile and a first group
                // grpExit that contains biExit.
                string[] pageAndGroups = pageLine.Split(':');
                var page = (RibbonPage)Named(pageAndGroups[0]);
                // RemoveEmptyEntries gives "pageHL7:" no groups at all, so that page is still
                // added, empty, and its HL7 group is filled in below.
                foreach (string groupLine in pageAndGroups[1].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] names = groupLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // The first word of a group is its group field, and any remaining words are
                    // its items. "WindowsGroup" therefore becomes a group without items.
                    var group = (RibbonPageGroup)Named(names[0]);
                    foreach (string name in names.Skip(1))
                    {
                        var item = (BarItem)Named(name);
                        // Drops the two-letter prefix: "biFileSave" gets the caption "FileSave".
                        // Items given a localized caption further down overwrite this.
                        item.Content = name.Substring(2);
                        group.Items.Add(item);
                    }
                    page.Items.Add(group);
                }
                // Header/footer, table and picture pages belong to contextual categories; every
                // other page goes into the default category.
                if (page == pageHeaderFooterToolsDesign)
                    catHeaderFooterTools.Items.Add(page);
                else if (page == pageTableToolsDesign || page == pageTableToolsLayout)
                    catTableTools.Items.Add(page);
                else if (page == pagePictureToolsFormat)
                    catPictureTools.Items.Add(page);
                else
                    category.Items.Add(page);
            }
            // Categories are added in this order, so the default pages come before the contextual
            // categories.
            ribbonControl1.Items.Add(category);
            ribbonControl1.Items.Add(catHeaderFooterTools);
            ribbonControl1.Items.Add(catTableTools);
            ribbonControl1.Items.Add(catPictureTools);

            // The HL7 buttons are created here instead of being listed in RibbonLayout. They run
            // view-model commands, which raise the Hl7Export events handled in the constructor.
            var hl7Group = new RibbonPageGroup();
            hl7Group.Items.Add(new BarButtonItem { Content = resMgr.GetString("MenuHL7ExportFlag"), Command = ViewModel.ExportHl7FlagCommand });
            hl7Group.Items.Add(new BarButtonItem { Content = resMgr.GetString("MenuHL7ExportPdf"), Command = ViewModel.ExportHl7PDFCommand });
            hl7Group.Items.Add(new BarButtonItem { Content = resMgr.GetString("MenuHL7ExportText"), Command = ViewModel.ExportHl7TXTCommand });
            pageHL7.Items.Add(hl7Group);

            biExit.Content = resMgr.GetString("MenuFileExit");
            biExit.Command = ViewModel.CloseWithEventCommand;
            biExportPDF.Content = resMgr.GetString("MenuFileSaveAsPDF");
            biExportPDF.Command = ViewModel.ExportPDFCommand;
            biSetUp.Command = ViewModel.SetUpCommand;
            // Goes through RunCommand so the command comes from the replaced factory even when it
            // is clicked before the control has loaded.
            biFileSave.ItemClick += (s, e) => RunCommand(RichEditCommandId.FileSave);
            biMailMergeViewMergedData.ItemClick += (s, e) => RunCommand(RichEditCommandId.ToggleViewMergedData);
            biInsertBlock.Content = resMgr.GetString("MenuInsertBlocksInsertBlock");
            biInsertBlock.Command = ViewModel.InsertBlockCommand;
            biCopyToBlock.Content = resMgr.GetString("MenuInsertBlocksCopyToBlock");
            biCopyToBlock.Command = ViewModel.CopyToBlockCommand;
            biInsertDateTime.Content = resMgr.GetString("MenuInsertDateTimeDateTime");
            biInsertDateTime.Command = ViewModel.InsertDateTimeCommand;
            biFieldsPreview.Content = resMgr.GetString("MenuInsertFieldsFieldsPreview");
            // IsChecked is bool?, so comparing it with true turns a null state into false.
            biFieldsPreview.ItemClick += (s, e) => ViewModel.ShowFieldsCodeOrResultCommand.Execute(biFieldsPreview.IsChecked == true);
            biFieldsVisible.Content = resMgr.GetString("MenuInsertFieldsFieldsVisible");
            biFieldsVisible.ItemClick += (s, e) => ViewModel.ShowFieldsVisibleCommand.Execute(
                biFieldsVisible.IsChecked == true ? FieldsHighlightMode.Always : FieldsHighlightMode.Never);
            biMailMergeInsertFieldPlaceholder.Content = resMgr.GetString("MenuInsertFieldsInsertFields");
            // The dialog callback inserts the field's Content at the caret and falls back to its
            // Name when Content is null; a field with Name "A" and no Content inserts "A".
            biMailMergeInsertFieldPlaceholder.ItemClick += (s, e) => ((IInsertFieldsWindowService)insertFieldsWindowService)
                .ShowDialog(Window.GetWindow(this), field => richEditControl1.Document.InsertText(richEditControl1.Document.CaretPosition, field.Content ?? field.Name));

            // These FieldName strings must match property names of CardWinExplorerFileSource
            // exactly; a misspelling produces an empty column rather than an error.
            columnName.FieldName = "FileNameWithoutExtension";
            columnType.FieldName = "TypeModel";
            BlockcolumnType.FieldName = "TypeBlock";
            columnNameFirst.FieldName = "FileName";
            foreach (var column in new[] { columnName, columnType, BlockcolumnType, columnNameFirst })
                GridModels.Columns.Add(column);
            GridModels.View = View;
            GridModels.SetBinding(GridControl.ItemsSourceProperty, new Binding("SourceList"));
            // Two-way binding, so a row picked in the grid becomes the view model's CurrentItem,
            // which the double-click and toolbar commands then act on.
            GridModels.SetBinding(GridControl.CurrentItemProperty, new Binding("CurrentItem") { Mode = BindingMode.TwoWay });
            GridModels.MouseDoubleClick += (s, e) => ViewModel.OpenDocumentCommand.Execute(null);

            var newName = new TextBox { MinWidth = 150 };
            // PropertyChanged writes every keystroke into the card's name. The card's identity
            // does not change, because equality and hash code depend only on FullPath.
            newName.SetBinding(TextBox.TextProperty, new Binding("CurrentItem.FileNameWithoutExtension") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            newName.KeyDown += (s, e) =>
            {
                // Enter renames only when the command allows it; other keys just edit the text.
                if (e.Key == Key.Enter && ViewModel.RenameCommand.CanExecute(null))
                    ViewModel.RenameCommand.Execute(null);
            };
            var fileCommands = new ToolBar();
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrInsert"), Command = ViewModel.OpenDocumentCommand });
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrNewModel"), Command = ViewModel.DuplicateNew });
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrDuplicate") + " " + resMgr.GetString("StrUser"), Command = ViewModel.DuplicateUserCommand });
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrDuplicate") + " " + resMgr.GetString("StrWhole"), Command = ViewModel.DuplicateWholeCommand });
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrDelete"), Command = ViewModel.DeleteCommand });
            fileCommands.Items.Add(newName);
            fileCommands.Items.Add(new Button { Content = resMgr.GetString("StrExit"), Command = ViewModel.CloseWithEventCommand });
            var browser = new DockPanel();
            DockPanel.SetDock(fileCommands, Dock.Top);
            browser.Children.Add(fileCommands);
            browser.Children.Add(GridModels);
            // Browser and document share row 1 and bind to the same tipoOperazione with opposite
            // converter parameters, so the mode decides which of them is visible.
            browser.SetBinding(VisibilityProperty, new Binding("tipoOperazione") { Converter = new EnumToVisibilityConverter(), ConverterParameter = "Inverted" });
            richEditControl1.SetBinding(VisibilityProperty, new Binding("tipoOperazione") { Converter = new EnumToVisibilityConverter(), ConverterParameter = "Normal" });

            // The first row is sized to the ribbon and the second takes the remaining height.
            Root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Root.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(browser, 1);
            Grid.SetRow(richEditControl1, 1);
            // ribbonControl1 gets no Grid.Row, so it stays in row 0.
            Root.Children.Add(ribbonControl1);
            Root.Children.Add(browser);
            Root.Children.Add(richEditControl1);
            // Replaces whatever content InitializeComponent set with the Root grid built here.
            Content = Root;
        }

        /// <summary>The ribbon field of that name (the fields stand in for a markup file's named elements).</summary>
        private object Named(string name)
        {
            // Looks only at private instance fields declared on Editor. A name in RibbonLayout
            // without a matching field gives GetField null and throws, and a field of the wrong
            // kind fails the cast in BuildView.
            return typeof(Editor).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        private void userControl1_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration can also happen earlier, through richeditLoaded or RunCommand; the
            // servicesRegistered flag makes this call a no-op in that case.
            RegisterRichEditServices();
        }

        /// <summary>The editor's own save and merged-data commands and its keyboard handler (Ctrl+0…9 insert blocks).</summary>
        private void RegisterRichEditServices()
        {
            // The flag is set before any service is replaced, so a second call made during
            // registration returns at once.
            if (servicesRegistered)
                return;
            servicesRegistered = true;
            // The current factory is read before it is replaced so the custom factory can receive
            // it. If the order were swapped, it would receive itself.
            var commandFactory = richEditControl1.GetService<IRichEditCommandFactoryService>();
            richEditControl1.ReplaceService<IRichEditCommandFactoryService>(new CustomRichEditCommandFactoryService(richEditControl1, commandFactory, this));
            // Passes this control as the IKeyboardManagement the handler calls back, for example
            // into InsertBlockFromKeyboard.
            richEditControl1.ReplaceService<RichEditKeyboardHandlerService>(new CustomRichEditKeyboardHandlerService(richEditControl1.InnerControl, this));
        }

        private void RunCommand(RichEditCommandId id)
        {
            // Makes sure the custom factory is in place before the command is created from it.
            RegisterRichEditServices();
            richEditControl1.GetService<IRichEditCommandFactoryService>().CreateCommand(id).Execute();
        }

        /// <summary>
        /// Modes the view model enters by itself reach the Operation property, so that choosing a template
        /// loads it (CreateReportFromModel) and opening one from the manager shows it (OpenModel).
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "tipoOperazione":
                    // The check keeps the mirror from writing the same value back;
                    // OperationPropertyChangedCallback has the matching guard.
                    if (Operation != ViewModel.tipoOperazione)
                        Operation = ViewModel.tipoOperazione;
                    break;
                case "selectedReport":
                    // Copied to SelectedReport only in CreateReportFromModel mode and only when a
                    // report is actually selected; in other modes the change is ignored here.
                    if (ViewModel.tipoOperazione == RepOperation.CreateReportFromModel && ViewModel.selectedReport != null)
                        SelectedReport = ViewModel.selectedReport;
                    break;
                case "selectedReportModel":
                    if (ViewModel.tipoOperazione == RepOperation.OpenModel && ViewModel.selectedReportModel != null)
                        SelectedReportModel = ViewModel.selectedReportModel;
                    break;
                case "SourceList":
                    // Resetting GroupCount removes the previous grouping first. Block lists are
                    // then grouped by block type, and any other list, including null, by template
                    // type.
                    GridModels.GroupCount = 0;
                    // Which column to use is decided by reference equality with ListaBlocchi, not
                    // by the type of the items.
                    GridModels.GroupBy(ViewModel.SourceList != null && ViewModel.SourceList == ViewModel.ListaBlocchi ? BlockcolumnType : columnType, false);
                    break;
            }
        }

        #endregion

        #region Document

        private void richEditControl1_CustomizeMergeFields(object sender, CustomizeMergeFieldsEventArgs e)
        {
            // Until Fields has been set once, mergeFieldsNamesInfo is null and the control keeps
            // its own list of merge-field names.
            if (ViewModel.mergeFieldsNamesInfo != null)
                e.MergeFieldsNames = ViewModel.CalculateAllowedFieldsNames();
        }

        private void ViewModel_FormatFontBackColorEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Values that are not a WPF Color, such as null, change nothing.
            if (e.NewValue is Color color)
            {
                // Changes made between BeginUpdateCharacters and EndUpdateCharacters apply to the
                // whole selection in one update. The WPF Color is rebuilt channel by channel as a
                // System.Drawing.Color.
                CharacterProperties properties = richEditControl1.Document.BeginUpdateCharacters(richEditControl1.Document.Selection);
                properties.BackColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
                richEditControl1.Document.EndUpdateCharacters(properties);
            }
        }

        private void ViewModel_ShowFieldsVisible(object sender, FieldsHighlightMode mode)
        {
            richEditControl1.Options.Fields.HighlightMode = mode;
            // The ribbon check mark follows the mode: Always shows it checked and any other mode
            // unchecked.
            biFieldsVisible.IsChecked = mode == FieldsHighlightMode.Always;
        }

        private void ShowFieldResults(bool results)
        {
            // true shows merged values in place of field codes, and the preview button's check
            // mark follows the same flag.
            richEditControl1.Options.MailMerge.ViewMergedData = results;
            biFieldsPreview.IsChecked = results;
        }

        /// <summary>Puts the content of a block file at the caret.</summary>
        private void InsertBlockFile(string path)
        {
            try
            {
                using (Stream stream = File.OpenRead(path))
                {
                    // Detecting the format reads from the stream and moves its position forward.
                    DocumentFormat format = AutoDetermineDocumentFormat(stream);
                    // Rewinds to the start so InsertDocument reads the whole file and not only
                    // what follows the bytes the format detection consumed.
                    stream.Seek(0, SeekOrigin.Begin);
                    richEditControl1.InsertDocument(stream, format);
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening, detecting or inserting (a missing file, an unreadable
                // format) is logged and shown as a warning; nothing is rethrown.
                log.ErrorFormat("InsertBlock failed: {0}", ex.Message);
                DXMessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>Ctrl+n inserts the block whose name ends with "_n".</summary>
        public void InsertBlockFromKeyboard(string blockSuffix)
        {
            // The first card in list order whose name ends with the suffix and whose file exists
            // wins. With suffix "_3", "Intro_3" matches and "Intro_13" does not. A null
            // ListaBlocchi or no match does nothing.
            var block = ViewModel.ListaBlocchi?.FirstOrDefault(b => b.FileNameWithoutExtension.EndsWith(blockSuffix) && File.Exists(b.FullPath));
            if (block != null)
                InsertBlockFile(block.FullPath);
        }

        /// <summary>Keeps the selection and lets the user pick the block it is written to (SaveBlocks browse).</summary>
        private void ViewModel_CopyToBlock(object sender, EventArgs e)
        {
            // With an empty selection there is nothing to store, so the user is warned and the
            // mode stays as it was.
            if (richEditControl1.Document.Selection.Length == 0)
            {
                DXMessageBox.Show(resMgr.GetString("MsgCopyToBlockSelectionEmpty"), applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Taken as RTF so the block keeps its formatting. It is stored now because the
            // selection may change while the user browses blocks.
            selectionToBlock = richEditControl1.Document.GetRtfText(richEditControl1.Document.Selection);
            // The list is switched before the mode, so the SaveBlocks mode opens on the block
            // cards, grouped by block type.
            ViewModel.SourceList = ViewModel.ListaBlocchi;
            // The current mode is saved before it is overwritten, so the view model can go back to
            // it later.
            ViewModel.LastTipoOperazione = ViewModel.tipoOperazione;
            ViewModel.tipoOperazione = RepOperation.SaveBlocks;
        }

        private void ViewModel_ModifyBlock(object sender, EditorViewModel.BlocksEventArgs e)
        {
            // Without a pending selection there is nothing to write, so no file is touched.
            if (selectionToBlock == null)
                return;
            try
            {
                // Overwrites the chosen block file entirely with the stored RTF.
                File.WriteAllText(e.path, selectionToBlock);
                // Cleared only after a successful write. After a failure the selection stays
                // pending and can be written to another block.
                selectionToBlock = null;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("ModifyBlock failed: {0}", ex.Message);
                DXMessageBox.Show(ex.Message, applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void ViewModel_ExportPDF(object sender, EventArgs e)
        {
            string current = richEditControl1.Options.DocumentSaveOptions.CurrentFileName;
            // Proposes the current file's name with a .pdf extension: "Report1.docx" gives
            // "Report1.pdf", and a document without a file name gives just ".pdf".
            var dialog = new SaveFileDialog { Filter = "PDF|*.pdf", FileName = Path.GetFileNameWithoutExtension(current ?? string.Empty) + ".pdf" };
            // ShowDialog returns bool?; a cancelled or closed dialog (false or null) exports
            // nothing.
            if (dialog.ShowDialog() != true)
                return;
            try
            {
                richEditControl1.ExportToPdf(dialog.FileName);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("ExportPDF failed: {0}", ex.Message);
                // The user sees a fixed localized message, while the exception text goes only to
                // the log.
                DXMessageBox.Show(resMgr.GetString("StrErrorInPdfConversion"), applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Hands the saved report to the HL7 worklist (0 flag, 1 PDF, 2 text) through the messenger; the report
        /// must be saved and held exclusively.
        /// </summary>
        private void SendHl7Export(int kind)
        {
            string path = richEditControl1.Options.DocumentSaveOptions.CurrentFileName;
            // The export needs a saved file, so that the path and the last write time describe the
            // exported content. Unsaved edits or a document without a path stop the export.
            if (richEditControl1.Modified || string.IsNullOrEmpty(path))
            {
                DXMessageBox.Show(resMgr.GetString("StrMessageHaveToBeSavedBeforeExport"), applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Without exclusive access to the report, no message is sent.
            if (ViewModel.NotExclusiveAccess)
            {
                DXMessageBox.Show(resMgr.GetString("StrIsNotPossibleToExportDueToNotEsclusiveAccess"), applicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var reportInfo = new ReportService(ReportOperation.COMPOSITION);
            string hl7 = reportInfo.GetHL7DatabaseConnectionString();
            string plugin = reportInfo.GetPluginName("HL7");
            // The local last write time of the saved file, that is, of the last save.
            DateTime? date = File.GetLastWriteTime(path);
            string text = richEditControl1.Document.Text;
            switch (kind)
            {
                case 0:
                    Messenger.Default.Send(new MessageHL7ExportFlag(ID, hl7, ResourceConnectionString, PatientID, ViewModel.ExamID, date, plugin));
                    break;
                case 1:
                    // Only the path is derived here: "…\Report1.rtf" becomes "…\Report1.pdf". No
                    // PDF is written by this method.
                    Messenger.Default.Send(new MessageHL7ExportPDF(ID, hl7, ResourceConnectionString, ResourceID, PatientID, ViewModel.ExamID,
                        ViewModel.FileID, date, text, Path.ChangeExtension(path, ".pdf"), plugin));
                    break;
                // Any kind other than 0 or 1 sends the text message, with the document's plain
                // text and the report path.
                default:
                    Messenger.Default.Send(new MessageHL7ExportText(ID, hl7, ResourceConnectionString, ResourceID, PatientID, ViewModel.ExamID,
                        ViewModel.FileID, date, 0, ViewModel.ExamDoctorLastName, ViewModel.ExamDoctorFirstName, text, path, plugin));
                    break;
            }
        }

        /// <summary>
        /// The host moved the new report from its temporary path to its final one: the lock file follows it, and
        /// later saves go to the final path.
        /// </summary>
        public void MoveReportFile(ReportService reportService, string finalPath)
        {
            // The lock is adjusted before the paths are changed, so it follows the file to its
            // final path.
            reportService.AdjustReportLock(fileLock, finalPath);
            if (ViewModel.selectedReport != null)
                ViewModel.selectedReport.FilePath = finalPath;
            // CurrentFileName is replaced only when one was set, so a document that had no file
            // name keeps none.
            if (!string.IsNullOrEmpty(richEditControl1.Options.DocumentSaveOptions.CurrentFileName))
                richEditControl1.Options.DocumentSaveOptions.CurrentFileName = finalPath;
        }

        #endregion

        /// <summary>Asks to save unsaved changes, then gives up the report's lock file.</summary>
        public void Dispose()
        {
            // Runs first, while the timer and the lock are still active, so closing can still save
            // the report.
            ViewModel.CloseXCommand.Execute(this);
            // Stopped before the lock is released, so a tick cannot re-acquire it afterwards.
            lockRefreshTimer.Stop();
            lockRefreshTimer.Dispose();
            if (fileLock != null)
            {
                // Setting the field to null makes a second Dispose skip the release.
                fileLock.ReleaseLock();
                fileLock = null;
            }
        }
    }
}
