/*
 * Lets the user lay out a block of electrodes as a rows-by-columns grid and hands the result to
 * the caller as a GridStrip. The constructor stores the electrodes and the callback, then derives
 * a default grid size. After that, every change to the rows, columns or starting electrode
 * re-clamps the grid to the electrode count, re-picks the first valid starting electrode, and
 * rebuilds the matrix that the canvas and the apply command read. The matrix is never cached: each
 * read of Matrix recomputes it from the current selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using Zendeza.Controls.ElectrodePosition.Model;

namespace Zendeza.Controls.ElectrodePosition.ViewModel
{
   public class AddGridStripDialogViewModel : ViewModelBase
    {
        public AddGridStripDialogViewModel(IEnumerable<NotifyElectrode> electrodes, Action<GridStrip> callback)
        {
            // Electrodes must be set before SetRowsAndColumns, because the row and column setters
            // read its count.
            Electrodes = electrodes;
            AddGridStripDelegate = callback;
            SetRowsAndColumns();
        }

        public IEnumerable<NotifyElectrode> Electrodes { get => GetProperty(() => Electrodes); set => SetProperty(() => Electrodes, value); }

        #region Elettrodi
        public IEnumerable<NotifyElectrode> Channels
        {
            get
            {
                // A zero row or column count gives no candidate starting electrodes.
                if (SelectedRows*SelectedColumns == 0)
                {
                    return new List<NotifyElectrode>();
                }
                var electrodes = Electrodes.ToList();
                // Only the first electrodes can start the grid, so that enough follow them in the
                // list to fill the other cells. For example, with 10 electrodes and a 3x3 grid, 10
                // - 9 + 1 = 2 candidates remain.
                var takenElectrodesCount = electrodes.Count() - SelectedRows * SelectedColumns + 1;
                return electrodes.GetRange(0, takenElectrodesCount);
            }
        }

        public NotifyElectrode SelectedChannel 
        {
            get => GetProperty(() => SelectedChannel);
            set
            {
                // A null selection falls back to the first candidate, so the matrix always has a
                // starting electrode while the grid is non-empty.
                if (value == null)
                {
                    SetProperty(() => SelectedChannel, Channels.FirstOrDefault());
                }
                else
                {
                    SetProperty(() => SelectedChannel, value);
                }
                RaisePropertyChanged("SelectedChannel");
                RaisePropertyChanged(() => Matrix);
                // The canvas gets a freshly computed matrix each time the starting electrode
                // changes.
                RefreshCanvasDelegate?.Invoke(Matrix); 
            }
        }

        public NotifyElectrode[,] Matrix
        {
            get
            {
                return CalculateMatrix();
            }
        }

        public int SelectedRows
        {
            get
            {
                return GetProperty(() => SelectedRows);
            }
            set
            {
                SetProperty(() => SelectedRows, value);
                // If the new row count makes the grid larger than the electrode count, the column
                // count is cut to fit. For example, with 10 electrodes, 3 columns and rows set to
                // 4: 12 > 10, so columns become 10 / 4 = 2.
                if (SelectedRows * SelectedColumns > Electrodes.Count())
                {
                    SetProperty(() => SelectedColumns, Electrodes.Count() / SelectedRows);
                }
                RaisePropertyChanged(() => Channels);
                // Changing the grid size can change which electrodes are valid starting points, so
                // the selection is reset to the first one.
                SelectedChannel = Channels.FirstOrDefault();
                RaisePropertyChanged(() => Matrix);
            }
        }

        public int SelectedColumns
        {
            get
            {
                return GetProperty(() => SelectedColumns);
            }
            set
            {
                SetProperty(() => SelectedColumns, value);
                // This mirrors the row setter: an oversized grid has its row count cut to
                // Electrodes.Count() / SelectedColumns.
                if (SelectedRows * SelectedColumns > Electrodes.Count())
                {
                    SetProperty(() => SelectedRows, Electrodes.Count() / SelectedColumns);
                }
                RaisePropertyChanged(() => Channels);
                SelectedChannel = Channels.FirstOrDefault();
                RaisePropertyChanged(() => Matrix);
            }
        }

        public IEnumerable<int> Integers
        {
            get
            {
                // Gives the choices 1 to N for rows and columns, or an empty range when Electrodes
                // is null.
                return Enumerable.Range(1, Electrodes?.Count() ?? Enumerable.Empty<NotifyElectrode>().Count());
            }
        }

        public int ChannelsNumber
        {
            get
            {
                return Electrodes.Count();
            }
        }
        #endregion

        #region Ripple

        /// <summary>
        /// Plain auto-property with no change notification, so changing it alone does not refresh
        /// Matrix. It takes effect at the next recomputation.
        /// </summary>
        public Displacement SelectedDisplacement { get; set; }

        public IList<Displacement> Displacements
        {
            get
            {
                return Enum.GetValues(typeof(Displacement)).Cast<Displacement>().ToList();
            }
        }
        #endregion

        #region Actions
        public Action<GridStrip> AddGridStripDelegate { get; set; }

        public Action CloseWindowDelegate { get; set; }

        private Action<NotifyElectrode[,]> _RefreshCanvasDelegate;
        public Action<NotifyElectrode[,]> RefreshCanvasDelegate
        {
            get
            {
                return _RefreshCanvasDelegate;
            }
            set
            {
                _RefreshCanvasDelegate = value;
                // Only raises a change notification for SelectedChannel. The new delegate is not
                // invoked until SelectedChannel is next assigned.
                RaisePropertyChanged("SelectedChannel");
            }
        }
        #endregion

        #region Commands

        public ICommand<object> ApplyAndExitCommand
        {
            get
            {
                // A new command is built on every get. The window closes before the callback
                // receives a GridStrip holding a newly computed Matrix.
                return new DelegateCommand(() =>
                    {
                        CloseWindowDelegate?.Invoke();
                        AddGridStripDelegate?.Invoke(new GridStrip() { Electrodes = Matrix });
                    });
            }
        }

        public ICommand<object> CancelCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    CloseWindowDelegate.Invoke();
                });
            }
        }

        #endregion

        #region private methods
        private NotifyElectrode[,] CalculateMatrix()
        {
            if (SelectedRows == 0 || SelectedColumns == 0)
            {
                return new NotifyElectrode[0,0];
            }
            var matrix = new NotifyElectrode[SelectedRows, SelectedColumns];
            // The chosen starting electrode is taken out of the remaining list, so it cannot
            // appear twice.
            matrix[0, 0] = SelectedChannel;
            var channels = Electrodes.ToList();
            channels.Remove(SelectedChannel);
            int electrodeIndex = 0;
            for (int row = 0; row < SelectedRows; row++)
            {
                for (int column = 0; column < SelectedColumns; column++)
                {
                    if (row != 0 || column != 0)
                    {
                        // Vertical fills the grid column by column, with index column * rows +
                        // row, minus 1 for the [0,0] slot already taken. Horizontal fills it row
                        // by row through a running counter. For example, in a 2x3 vertical grid,
                        // [1,0] takes channels[0] and [0,1] takes channels[1].
                        matrix[row, column] = SelectedDisplacement == Displacement.Vertical ? channels[column * SelectedRows + row - 1] : channels[electrodeIndex];
                        electrodeIndex++;
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Calcola i parametri di default per righe e colonne della griglia elettrodi aggiunta, evitando le caselle vuote.
        /// </summary>
        private void SetRowsAndColumns()
        {
            var electrodesNumber = Electrodes.Count();
            int i = 1;
            // This loop ends with i equal to the integer square root of the count, with a minimum
            // of 1. For 10 electrodes, 4² = 9 ≤ 10 but 16 > 10, so i = 3.
            while (Math.Pow(i + 1, 2) <= electrodesNumber)
            {
                i++;
            }
            // One extra row is added when i * (i + 1) still fits. For 12 electrodes that gives
            // 4x3, and for 10 it gives 3x3. Rows are set while columns are still 0, so the clamp
            // only acts in the column setter. With no electrodes, that clamp sets rows to 0 / 1 =
            // 0.
            SelectedRows = ((i + 1) * i) <= electrodesNumber ? i + 1 : i;
            SelectedColumns = i;
        }
        #endregion

        public enum Displacement { Horizontal, Vertical }
    }
}
