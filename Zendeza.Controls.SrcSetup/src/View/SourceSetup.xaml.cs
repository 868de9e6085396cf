/*
 * A WPF user control for editing a collection of source matrices in a DevExpress grid. Each matrix
 * has one line per electrode, and each line holds one weight per electrode. The selected matrix is
 * copied into a DataTable: the first column holds the electrode name and each other column holds a
 * float weight. Each row is checked, and the failed rows are recorded in rowInError. Before
 * another matrix is loaded, switching, adding, duplicating or saving first writes the grid back
 * into its SrcMatrix and records per matrix whether it passed. Saving goes through the view
 * model's command and is blocked while any matrix has failed. Closing the parent window with
 * unsaved edits asks whether to save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Collections.ObjectModel;

using Zendeza.Domain;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Framework.Utility;

using DevExpress.Mvvm;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace Zendeza.Controls.SrcSetup.View
{
    public partial class SourceSetup : UserControl
    {        
        #region *** Dependency Properties ***

        /// <summary>
        /// The matrices the control edits and adds to or deletes from; the combo box is bound to
        /// this same collection.
        /// </summary>
        public static readonly DependencyProperty SrcMatrixesProperty =
            DependencyProperty.Register("SrcMatrixes",
            typeof(ObservableCollection<SrcMatrix>), typeof(SourceSetup),
            new PropertyMetadata(null));
        public ObservableCollection<SrcMatrix> SrcMatrixes
        {
            get { return (ObservableCollection<SrcMatrix>)GetValue(SrcMatrixesProperty); }
            set { SetValue(SrcMatrixesProperty, value); }
        }

        /// <summary>
        /// ID of the matrix shown in the grid. It binds two-way by default, so a selection made in
        /// the control flows back to the host. ValidateRow and the save handlers look up the matrix
        /// by this value, so it must be set before its table is loaded.
        /// </summary>
        public static readonly DependencyProperty SelectedMatrixIDProperty =
            DependencyProperty.Register("SelectedMatrixID",
            typeof(Guid), typeof(SourceSetup),
            new FrameworkPropertyMetadata(
                Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Guid SelectedMatrixID
        {
            get { return (Guid)GetValue(SelectedMatrixIDProperty); }
            set { SetValue(SelectedMatrixIDProperty, value); }
        }

        /// <summary>
        /// Electrodes used to build a new identity matrix; each one gives one line and one weight
        /// column.
        /// </summary>
        public static readonly DependencyProperty ActiveElectrodesProperty =
            DependencyProperty.Register("ActiveElectrodes",
            typeof(List<Electrode>), typeof(SourceSetup),
            new PropertyMetadata(null));
        public List<Electrode> ActiveElectrodes
        {
            get { return (List<Electrode>)GetValue(ActiveElectrodesProperty); }
            set { SetValue(ActiveElectrodesProperty, value); }
        }

        /// <summary>
        /// Save command. The constructor sets it to a DelegateCommand that runs ExecuteCommandSave,
        /// and a binding can replace it.
        /// </summary>
        public static readonly DependencyProperty CommandSaveProperty =
            DependencyProperty.Register("CommandSave",
            typeof(ICommand), typeof(SourceSetup),
            new FrameworkPropertyMetadata(null));
        [Category("Custom")]
        public ICommand CommandSave
        { 
            get { return (ICommand)GetValue(CommandSaveProperty); } 
            set { SetValue(CommandSaveProperty, value); } 
        }

        #endregion

        #region ***Private/Protected Fields***

        /// <summary>
        /// Window hosting the control, captured on Loaded; its Closing event runs the save prompt
        /// and the exit button closes it.
        /// </summary>
        private Window parentWindow;
        /// <summary>
        /// Set by any edit, add, duplicate, delete or reset, and after a save left back to true
        /// only if errors remain; it decides whether closing asks to save.
        /// </summary>
        private bool m_hasChanged;

        private static readonly System.Resources.ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
        private readonly string applicationName = string.Empty;

        /// <summary>
        /// Validation result per matrix ID, where true means the matrix's table failed when it was
        /// last written back or loaded. HasErrors reads it, and a single true entry blocks saving
        /// for the whole collection.
        /// </summary>
        private Dictionary<Guid, bool> dictionaryMatrixInError = new Dictionary<Guid, bool>();
        /// <summary>
        /// One flag per row of the matrix currently in the grid, in DataTable row order. It is
        /// recreated on every load, so it only describes the table now shown.
        /// </summary>
        private bool[] rowInError;
        /// <summary>
        /// Background used for the cells of rows that failed validation.
        /// </summary>
        private Brush errorBrush;

        /// <summary>
        /// Label placed in a failed row's name to show its difference; the constructor replaces it
        /// with a localized resource string.
        /// </summary>
        private string diffString = "Diff:";

        #endregion

        #region *** Constructor ***

        public SourceSetup()
        {
            InitializeComponent();

            // Bound by default to the local handler, so ButtonSave and the closing prompt end up
            // in ExecuteCommandSave unless a binding supplies another command.
            CommandSave = new DelegateCommand(ExecuteCommandSave);

            // Freezing makes the brush unchangeable, so one instance can be returned for every
            // error cell without change tracking.
            errorBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFF8282");
            errorBrush.Freeze();

            // cached resource
            diffString = resMgr.GetString("StrDifference");
        }

        #endregion

        #region *** UI EVENT HANDLERS ***

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skipped in the designer, where there is no real host window and no bound data.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                parentWindow = Window.GetWindow(this);
                // Lets the control veto closing when the user cancels or when the save fails.
                parentWindow.Closing += new System.ComponentModel.CancelEventHandler(ParentWindow_Closing);

                // Fills the combo box from the bound collection before the first matrix is loaded
                // into the grid.
                cmbMatrixes.ItemsSource = SrcMatrixes;

                LoadCurrentMatrixToGridView(SelectedMatrixID);
            }
        }

        /// <summary>
        /// Handles the Closing event of the ParentWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
        private void ParentWindow_Closing(object sender, CancelEventArgs e)
        {
            // Pushes any cell still being edited into the DataTable so the pending value is part
            // of the check and of the save.
            tableView.CommitEditing();

            if (m_hasChanged)
            {
                // Yes saves, Cancel keeps the window open, and No (the default branch) closes
                // without saving.
                var result = DXMessageBox.Show(resMgr.GetString("StrMessageSaveChanges"), resMgr.GetString("StrSrcSetup"),
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        // keep parent window open
                        e.Cancel = true;
                        return;
                    case MessageBoxResult.Yes:
                        // save the current data table to corresponding ActiveMatrix
                        bool success = SaveCurrentMatrixFromDataTable(SelectedMatrixID, (DataTable)gridView.ItemsSource);
                        // The flag is stored under the current ID so HasErrors sees this matrix's
                        // state before the command runs.
                        dictionaryMatrixInError[SelectedMatrixID] = !success;
                        // execute the save command
                        CommandSave.Execute(SrcMatrixes);                      
                        // With the default command, a failed check shows the cannot-save message
                        // instead of saving, so the window is kept open to let the user correct
                        // the rows.
                        if (HasErrors())
                        {
                            // keep parent window open, data could not be saved
                            e.Cancel = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the EditValueChanged event of the cmbMatrixes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EditValueChangedEventArgs"/> instance containing the event data.</param>
        private void cmbMatrixes_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            tableView.CommitEditing();

            // get copy of the current matrix to the collection SrcMatrixes
            bool success = SaveCurrentMatrixFromDataTable(SelectedMatrixID, (DataTable)gridView.ItemsSource);
            // SelectedMatrixID still holds the previous matrix here, so the grid's table is
            // written back into the matrix being left before the new one replaces it.
            dictionaryMatrixInError[SelectedMatrixID] = !success;

            // A null new value leaves the previous matrix's data saved and changes nothing else.
            var selectedMatrix = (SrcMatrix)e.NewValue;
            if (selectedMatrix == null)
            {
                return;
            }
            else
            {
                // Must be set before loading, because ValidateRow finds the matrix's lines through
                // SelectedMatrixID.
                SelectedMatrixID = selectedMatrix.ID;
                // Predefined matrices are read-only: grid editing, delete and reset are disabled
                // for them and re-enabled for user matrices.
                if (selectedMatrix.IsPredefined)
                {
                    tableView.AllowEditing = false;
                    ButtonDelete.IsEnabled = false;
                    ButtonReset.IsEnabled = false;
                }
                else
                {
                    tableView.AllowEditing = true;
                    ButtonDelete.IsEnabled = true;
                    ButtonReset.IsEnabled = true;
                }
            }

            // Loading re-validates the newly selected matrix, so its error flag reflects its
            // stored weights.
            success = LoadCurrentMatrixToGridView(SelectedMatrixID);
            dictionaryMatrixInError[SelectedMatrixID] = !success;
        }

        /// <summary>
        /// ExecuteCommandSave
        /// </summary>
        private void ExecuteCommandSave()
        {
            // only for validated matrixes
            if (!HasErrors())
            {
                // The real save is delegated to the view model's own CommandSave with the whole
                // collection; any other DataContext is treated as an error and throws.
                if (DataContext != null && DataContext is SrcSetup.ViewModel.SourceSetupViewModel)
                {
                    ((SrcSetup.ViewModel.SourceSetupViewModel)DataContext).CommandSave.Execute(SrcMatrixes);
                }
                else
                {
                    throw new System.InvalidOperationException("Error with SourceSetup ViewModel");
                }
            }
            else
            {
                // Any matrix flagged in error blocks saving of every matrix.
                DXMessageBox.Show(resMgr.GetString("MessageCannotSave"), resMgr.GetString("StrSrcSetup"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Handles the CellValueChanged event of the TableView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CellValueChangedEventArgs"/> instance containing the event data.</param>
        private void TableView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Column 0 holds the electrode name, which ValidateRow itself rewrites, so only weight
            // edits trigger validation.
            if (e.Column.VisibleIndex != 0)// never validate first column "ElectrodeName"
            {
                var table = gridView.ItemsSource as DataTable;
                if (table != null)
                {
                    // The edited row is found by its position in the DataTable, which is the index
                    // used by ValidateRow and rowInError.
                    ValidateRow(table, table.Rows.IndexOf(((DataRowView)gridView.CurrentItem).Row));
                    // Marked as changed whether or not the row passed, so closing still offers to
                    // save.
                    m_hasChanged = true;
                }
            }
        }

        /// <summary>
        /// tableView_CustomCellAppearance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_CustomCellAppearance(object sender, CustomCellAppearanceEventArgs e)
        {

            // Only the background is overridden; other cell properties keep the grid defaults.
            if (e.Property == TextElement.BackgroundProperty)
            {
                // The grid row handle is used directly as the index into rowInError, which is
                // filled in DataTable row order.
                if (rowInError[e.RowHandle])
                {
                    e.Result = errorBrush;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// ExitButton_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Closing goes through ParentWindow_Closing, so the unsaved-changes prompt also
            // applies to this button.
            parentWindow.Close();
        }

        /// <summary>
        /// ButtonSave_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The grid is written back and its flag updated before the command, so HasErrors
            // includes the current edits.
            if (CommandSave != null)
            {
                // save data
                tableView.CommitEditing();
                bool success = SaveCurrentMatrixFromDataTable(SelectedMatrixID, (DataTable)gridView.ItemsSource);
                dictionaryMatrixInError[SelectedMatrixID] = !success;
                // execute save command
                ExecuteCommandSave();
                // If errors blocked the save, the data is still unsaved and closing will ask
                // again.
                m_hasChanged = HasErrors();
            }
        }

        /// <summary>
        /// ButtonNewMatrix_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonNewMatrix_ItemClick(object sender, ItemClickEventArgs e)
        {
            tableView.CommitEditing();
            // With an empty collection, or after deleting the last matrix, the grid has no table
            // and there is nothing to write back.
            if (gridView.ItemsSource != null)
            {
                bool success = SaveCurrentMatrixFromDataTable(SelectedMatrixID, (DataTable)gridView.ItemsSource);
                dictionaryMatrixInError[SelectedMatrixID] = !success;
            }

            // The new matrix is an identity over ActiveElectrodes: each line weights its own
            // electrode 1 and all others 0.
            var newMatrix = CreateNewSrcMatrix();
            // Cancelling the name dialog keeps the default name; the matrix is added either way.
            PromptForMatrixName(ref newMatrix);
            
            // The new matrix must be in the collection before loading, because the lookup by ID
            // searches SrcMatrixes.
            SrcMatrixes.Add(newMatrix);

            SelectedMatrixID = newMatrix.ID;
            LoadCurrentMatrixToGridView(SelectedMatrixID);

            // Reassigning the item source makes the combo box show the matrix just added.
            cmbMatrixes.ItemsSource = SrcMatrixes;            
            m_hasChanged = true;
        }

        /// <summary>
        /// ButtonDuplicate_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDuplicate_ItemClick(object sender, ItemClickEventArgs e)
        {            
            // The source matrix is brought up to date from the grid so the copy includes unsaved
            // edits.
            tableView.CommitEditing();
            bool success = SaveCurrentMatrixFromDataTable(SelectedMatrixID, (DataTable)gridView.ItemsSource);
            dictionaryMatrixInError[SelectedMatrixID] = !success;

            // First throws if no matrix has the selected ID; the button relies on a matrix being
            // selected.
            var selectedMatrix = SrcMatrixes.First(m => m.ID == SelectedMatrixID);
            // The copy gets a fresh ID and is editable even when the source is predefined, so it
            // can be changed, deleted and saved separately.
            var duplicateMatrix = (SrcMatrix)selectedMatrix.Clone();
            duplicateMatrix.Name = resMgr.GetString("StrDuplicated") + ": " + duplicateMatrix.Name;
            duplicateMatrix.ID = Guid.NewGuid();
            duplicateMatrix.IsPredefined = false;
			
            // A name clash gets the label added once more, e.g. "A" becomes "<label>: A" and, if
            // that exists, "<label>: <label>: A". A deeper clash is left as it is.
            if (SrcMatrixes.ToList().Find(m => m.Name == duplicateMatrix.Name) != null)
            {
                duplicateMatrix.Name = resMgr.GetString("StrDuplicated") + ": " + duplicateMatrix.Name;
            }

            // The user can change the proposed name; on Cancel the generated one stays.
            PromptForMatrixName(ref duplicateMatrix);

            // Loading looks the matrix up by ID in this collection, so it is added first.
            SrcMatrixes.Add(duplicateMatrix);
            
            SelectedMatrixID = duplicateMatrix.ID;
            LoadCurrentMatrixToGridView(SelectedMatrixID);
            
            cmbMatrixes.ItemsSource = SrcMatrixes;            
            m_hasChanged = true;
        }

        /// <summary>
        /// ButtonDelete_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Anything other than OK aborts without changing data.
            var result = DXMessageBox.Show(resMgr.GetString("StrMessageDeleteMatrix"), resMgr.GetString("StrSrcSetup"),
                MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // delete matrix in the current collection
            var items = SrcMatrixes.FindSandwichedItem(m => m.ID == SelectedMatrixID).ToList();
            // The call yields the matrix before, the selected one and the one after; a missing
            // neighbour is null, as the checks below show.
            var prev = items[0];
            var current = items[1];
            var next = items[2];
            
            // The current table is not written back, since the matrix is being discarded.
            SrcMatrixes.Remove(current);
            // Dropping its error flag keeps a deleted matrix from blocking later saves.
            dictionaryMatrixInError.Remove(current.ID);
                m_hasChanged = true;
            // Selection moves to the previous matrix, else the next, else Guid.Empty when the
            // collection is now empty.
            Guid newCurrent = Guid.Empty;
            if (prev != null)
            { // previous matrix exists
                newCurrent = prev.ID;
            }
            else if (next != null)
            { // then try to select the following matrix if it exists
                newCurrent = next.ID;
            }
            // With Guid.Empty no matrix is found, so the load clears the grid and returns true.
            SelectedMatrixID = newCurrent;

                LoadCurrentMatrixToGridView(SelectedMatrixID);

            cmbMatrixes.ItemsSource = SrcMatrixes;
        }

        /// <summary>
        /// ButtonReset_ItemClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonReset_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Overwrites the weights of the table in the grid with the identity; the SrcMatrix
            // itself changes only when the table is written back later.
            var table = ResetMatrixDataTable();
            // Reassigning the table makes the grid show the values set in place.
            gridView.ItemsSource = table;

                // All rows are now identity rows, so validation clears the error flags and the
                // difference text in the name column.
                bool success = ValidateTable(table);
                dictionaryMatrixInError[SelectedMatrixID] = !success;
            m_hasChanged = true;
        }

        #endregion

        #region *** PRIVATE METHODS ***

        /// <summary>
        /// PromptForMatrixName
        /// </summary>
        /// <param name="matrix"></param>
        private void PromptForMatrixName(ref SrcMatrix matrix)
        {
            // The dialog starts with the matrix's current name so Cancel or an unchanged OK keep
            // it.
            InputTextView view = new InputTextView();
            view.MatrixName = matrix.Name;

            var inputWindow = new DXDialogWindow
            {
                Title = resMgr.GetString("StrMessageChooseMatrixName"),
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Owner = Window.GetWindow(this)
            };

            // The owner is the control's window, so the dialog is modal to it and centred on it.
            if (inputWindow.ShowDialogWindow(MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Only the name changes; the matrix object passed in is kept, so the ref argument
                // is never replaced.
                matrix.Name = view.MatrixName;
            }
        }

        /// <summary>
        /// HasErrors
        /// </summary>
        /// <returns></returns>
        private bool HasErrors()
        {
            // True if at least one matrix is flagged; an empty dictionary means no errors.
            return dictionaryMatrixInError.Any(e => e.Value);
        }

        /// <summary>
        /// CalculateMatrixLineSum
        /// </summary>
        /// <param name="itemArray"></param>
        /// <returns></returns>
        private float CalculateMatrixLineSum(object[] itemArray)
        {
            // Sums the weights of one DataTable row, starting at index 1 to skip the name column;
            // each cell is cast to float, so every weight cell must hold a float.
            float sum = 0.0f;
            for (int i = 1; i < itemArray.Count(); ++i)
            {
                sum += (float)itemArray[i];
            }
            return sum;
        }

        /// <summary>
        /// CheckIdentityRow
        /// </summary>
        /// <param name="itemArray"></param>
        /// <param name="indexToCheck"></param>
        /// <returns></returns>
        private bool CheckIdentityRow(object[] itemArray, int indexToCheck)
        {
            // A row is an identity row for row index r when the weight in column r+1 is exactly 1
            // and every other weight is exactly 0.
            for (int i = 1; i < itemArray.Count(); i++)
            {
                var weight = (float)itemArray[i];
                // Column 0 is the name, so row r's own weight lives in column r+1: row 2 of a 3x3
                // matrix needs [name, 0, 0, 1].
                if (i == indexToCheck + 1)
                {
                    if (weight != 1.0f)
                    {
                        return false;
                    }
                }
                else
                {
                    if (weight != 0.0f)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// LoadCurrentMatrixToGridView
        /// </summary>
        /// <param name="matrixID"></param>
        /// <returns></returns>
        private bool LoadCurrentMatrixToGridView(Guid matrixID)
        {
            // Builds the table, validates it, shows it and fixes the headers; the return value
            // says whether every row passed.
            var dataTable = LoadCurrentMatrixToDataTable(matrixID);
            // No matrix with that ID, or no collection: the grid is cleared and this counts as
            // success, so nothing is flagged.
            if (dataTable == null)
            {
                gridView.ItemsSource = null;
                return true;
            }

            // Validation runs before the grid gets the table, so rowInError and the row names are
            // ready when the cells are first drawn.
            var success = ValidateTable(dataTable);

            gridView.ItemsSource = dataTable;
            // Keeps the electrode names visible while scrolling and read-only, since ValidateRow
            // rewrites them.
            gridView.Columns[0].Fixed = FixedStyle.Left; // ElectrodeNames in first column
            gridView.Columns[0].AllowEditing = DevExpress.Utils.DefaultBoolean.False; // No edit

            // Cached resource
            var matrix = SrcMatrixes.FirstOrDefault(m => m.ID == matrixID);
            // Headers are replaced with the plain electrode names, because the column names carry
            // an index suffix.
            var matrixElectrodeNames = matrix.Lines.Select(x => x.ElectrodeName).ToList();
            for (int i = 0; i < matrixElectrodeNames.Count; ++i)
            {
                // Weight column i+1 belongs to line i, matching the order of the weight columns in
                // the table.
                gridView.Columns[i + 1].Header = matrixElectrodeNames[i];
                gridView.Columns[i + 1].Width = 60; //pixels
            }
            // Keeps the combo box in step with the matrix shown, e.g. after add, duplicate or
            // delete.
            cmbMatrixes.SelectedItem = matrix;

            return success;
        }

        /// <summary>
        /// LoadCurrentMatrixToDataTable
        /// </summary>
        /// <param name="matrixID"></param>
        /// <returns></returns>
        private DataTable LoadCurrentMatrixToDataTable(Guid matrixID)
        {

            // Returns null both when there is no collection and when no matrix has the ID, and
            // callers treat both as an empty grid.
            if (SrcMatrixes == null)
            {
                return null;
            }

            // A new rowInError array is created here, sized to this matrix's line count, replacing
            // the flags of the previous table.
            var src = SrcMatrixes.FirstOrDefault(m => m.ID == matrixID);
            if (src != null)
            {

                // Flags rows in error
                rowInError = new bool[src.Lines.Count];

                // The electrode names fix the weight columns, so a line's weights are assumed to
                // follow the same electrode order.
                var electrodeNames = src.Lines.Select(x => x.ElectrodeName).ToList();

                var table = new DataTable();
                // The name column is a string column with a blank name; the grid shows names in it
                // and ValidateRow writes into it.
                var column = new DataColumn(" ");
                column.DataType = System.Type.GetType("System.String");
                table.Columns.Add(column);

                for (int i = 0; i < electrodeNames.Count; ++i)
                {
                    // Appending "_" and the index keeps the column names unique even if two
                    // electrodes share a name, e.g. "Cz_3" and "Cz_7".
                    column = new DataColumn(electrodeNames[i] + "_" + i);
                    column.DataType = System.Type.GetType("System.Single");
                    table.Columns.Add(column);
                }
                // BeginLoadData suspends notifications, index maintenance and constraints while
                // the rows are added.
                table.BeginLoadData();
                foreach (var line in src.Lines)
                {
                    object[] row = new object[1 + line.MatrixWeights.Count];
                    row[0] = line.ElectrodeName;
                    for (int i = 0; i < line.MatrixWeights.Count; ++i)
                    {
                        row[i + 1] = line.MatrixWeights[i].Weight;
                    }
                    // Each row is laid out as [name, w0, w1, ...] and accepted at once, so the
                    // table starts with no pending changes.
                    table.LoadDataRow(row, true);
                }
                table.EndLoadData();

                return table;
            }
            return null;
        }

        /// <summary>
        /// ResetMatrixDataTable
        /// </summary>
        /// <returns></returns>
        private DataTable ResetMatrixDataTable()
        // Recreates matrix identity 
        {
            // Works on the table already in the grid, so it must not be called while the grid is
            // empty.
            var table = (DataTable)gridView.ItemsSource;

            // Row i is set to all zeros with a 1 at column i+1, the layout CheckIdentityRow
            // accepts.
            table.BeginLoadData();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // ItemArray returns a copy, so the edited array has to be assigned back to the row
                // to take effect.
                var itemArray = table.Rows[i].ItemArray;
                for (int j = 1; j < itemArray.Count(); j++)
                {
                    itemArray[j] = 0.0f;
                }
                // Assumes the table is square: row i has a weight column for index i.
                itemArray[i + 1] = 1.0f;

                table.Rows[i].ItemArray = itemArray;
            }
            table.EndLoadData();

            return table;
        }

        /// <summary>
        /// CreateNewSrcMatrix
        /// </summary>
        /// <returns></returns>
        private SrcMatrix CreateNewSrcMatrix()
        {
            // Builds an n x n identity over ActiveElectrodes, where n is the electrode count.
            var newMatrix = new SrcMatrix();

            // create matrix identity
            for (int i = 0; i < ActiveElectrodes.Count; ++i)
            {                
                // Line i takes its name and ID from electrode i.
                var line = new SrcMatrixLine(i, ActiveElectrodes.Count);
                line.ElectrodeName = ActiveElectrodes[i].NotInvertingInputLabel;
                line.ElectrodeID = ActiveElectrodes[i].ID;
                // set weights to zeros
                for (int j = 0; j < line.MatrixWeights.Count; j++)
                {
                    // Weight j points to electrode j, so the columns follow ActiveElectrodes
                    // order.
                    line.MatrixWeights[j] = new WeighedElectrode(ActiveElectrodes[j].ID, 0.0f);
                }
                // set identity row
                line.MatrixWeights[i] = new WeighedElectrode(ActiveElectrodes[i].ID, 1.0f);
                // Line order is electrode order, the order used later for the table rows and
                // headers.
                newMatrix.Lines.Add(line);
            }
            
            return newMatrix;
        }

        /// <summary>
        /// SaveCurrentMatrixFromDataTable
        /// </summary>
        /// <param name="matrixID"></param>
        /// <param name="tableToSave"></param>
        /// <returns></returns>
        public bool SaveCurrentMatrixFromDataTable(Guid matrixID, DataTable tableToSave)
        {
            // No table in the grid means nothing to write back, which counts as success.
            if (tableToSave == null)
            {
                return true;
            }

            // A missing collection or matrix is a failure, so the caller flags the ID as being in
            // error.
            if (SrcMatrixes == null)
            {
                return false;
            }

            // Weights are copied by position: table row i goes to line i and column j to weight
            // j-1, so the table must come from this same matrix.
            var src = SrcMatrixes.FirstOrDefault(m => m.ID == matrixID);
            if (src == null)
            {
                return false;
            }

            // All weights are copied back even when rows failed, so edits are kept in memory and
            // only saving is blocked.
            for (int i = 0; i < tableToSave.Rows.Count; i++)
            {
                for (int j = 1; j < tableToSave.Rows[i].ItemArray.Count(); j++)
                {
                    // Each cell is cast to float, so a weight cell must hold a float.
                    src.Lines[i].MatrixWeights[j - 1].Weight = (float)tableToSave.Rows[i].ItemArray[j];
                }
            }

            // fails if any row is in error
            if (rowInError.Any(r => r))
            {
                // rowInError is the state of the table last validated, which is the one in the
                // grid when callers pass the grid's table.
                return false;
            }

            return true;
        }

        /// <summary>
        /// ValidateTable
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        private bool ValidateTable(DataTable table)
        {
            // Every row is checked without stopping at the first failure, so each row gets its
            // flag and name.
            bool success = true;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                var rowSuccess = ValidateRow(table, i);
                // The &= keeps false once any row has failed.
                success &= rowSuccess;
            }

            return success;
        }

        /// <summary>
        /// ValidateRow
        /// </summary>
        /// <param name="table"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool ValidateRow(DataTable table, int rowIndex)
        {
            // A row passes if its weights sum to exactly 1 and it is the identity row for its
            // index, or if they sum to within 0.001 of zero.
            var row = table.Rows[rowIndex];
            // For [Fp1, 0.2, 0, 0] the sum is 0.2, which is neither 1 nor near 0, so the row
            // fails.
            var sum = CalculateMatrixLineSum(row.ItemArray);
            bool success;
            // The comparison with 1 is exact, so a sum like 0.9999 goes to the zero-sum branch and
            // fails.
            if (sum == 1.0f)
            {
                // row can be identity
                success = CheckIdentityRow(row.ItemArray, rowIndex);
            }
            else
            // transformation matrix must be of unit weight
            {
                // For example [Cz, 1, -0.5, -0.5] sums to 0 and passes; a sum of 0.0005 also
                // passes, but 0.002 fails.
                success = -0.001 < sum && sum < 0.001;
            }

            // The row's line is taken from the matrix named by SelectedMatrixID, so that ID must
            // match the table being checked.
            var line = SrcMatrixes.First(m => m.ID == SelectedMatrixID).Lines[rowIndex];
            if (success)
            {
                // Passing restores the plain electrode name, removing any earlier difference text.
                row[0] = line.ElectrodeName;
                rowInError[rowIndex] = false;
            }
            else
            {
                // The name shows the negated sum after the difference label; a row summing to 0.2
                // shows the name followed by the label and -0.2 in brackets.
                var rowName = line.ElectrodeName + " [" + diffString + " " + (-sum) + "]";
                row[0] = rowName;
                rowInError[rowIndex] = true;
            }
            return success;
        }

        #endregion
    }
}
