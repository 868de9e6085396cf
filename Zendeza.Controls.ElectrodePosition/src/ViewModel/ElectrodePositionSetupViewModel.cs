/*
 * Runs an electrode placement editor: electrodes are wrapped in NotifyElectrode, drawn over a
 * brain picture, and positioned by latitude and longitude inside the rectangle held in
 * ElectrodesGrid. The view supplies delegates for the canvas size, the selection, refreshes and
 * dialogs, and the host supplies actions that save the result and store, load or delete named
 * configurations. A drag offset in canvas pixels becomes a relative coordinate in [-1, 1] across
 * the grid, then a polar latitude and longitude; the reverse path places an electrode on screen.
 * Saving re-encodes the background as JPEG and stores the grid's offset and size relative to the
 * fitted image, which ElectrodesGridActualPosition turns back into a rectangle. Assign the
 * delegates, DefaultBrainImage, BrainImage and PlainElectrodes before calling Init;
 * OnWindowClosing then offers to save unsaved edits.
 */
#region Using

using DevExpress.Mvvm;
using Zendeza.Controls.ElectrodePosition.Model;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

#endregion

namespace Zendeza.Controls.ElectrodePosition.ViewModel
{
    public class ElectrodePositionSetupViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Set when the background is replaced from a file or reset to the standard picture. Init
        /// clears it after its own reset so that only user changes count. Together with each
        /// electrode's HasChanged, it decides whether OnWindowClosing prompts.
        /// </summary>
        private bool imageHasChanged;
        /// <summary>
        /// Set only by ApplyAndExitCommand. Once it is true, OnWindowClosing closes without
        /// prompting; the save inside OnWindowClosing does not set it.
        /// </summary>
        private bool hasSaved;
        /// <summary>
        /// When true, saves send a null Image. LoadFromFileCommand clears it and
        /// ResetToStandardCommand sets it.
        /// </summary>
        private bool defaultImage;
        /// <summary>
        /// Both managers are loaded from the executing assembly. This one supplies the closing
        /// prompt text; the next supplies dialog titles and error messages.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        private readonly ResourceManager _ResourceManager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        #endregion

        #region Actions

        public Action UpdateElectrodesVisibility { get; set; }

        public Action CloseWindowDelegate { get; set; }

        public Action<string, string> ShowMessageWithTitleDelegate { get; set; }

        public Action<string> ShowMessageDelegate { get; set; }

        public Action<string, object> ShowAddGridStripDialogDelegate { get; set; }

        public Action<string, object> ShowConfigurationDialogDelegate { get; set; }

        public Action RefreshTableDelegate { get; set; }

        public Action RefreshElectrodesPositionDelegate { get; set; }

        public Action RefreshElectrodesVisibilityDelegate { get; set; }

        /// <summary>
        /// Returns the current canvas size as (height, width). The save paths call it without a
        /// null check, so it must be set before any save.
        /// </summary>
        public Func<(double height, double width)> CanvasDimensionsDelegate { get; set; }

        /// <summary>
        /// Invoked with a null check by the BrainImage setter, but directly by
        /// ResetToStandardCommand, which Init can run, so it must be set before Init.
        /// </summary>
        public Action UpdateGridPositionDelegate { get; set; }

        /// <summary>
        /// Invoked on every read of SelectedElectrodes; the selection itself lives in the view.
        /// </summary>
        public Func<IEnumerable<NotifyElectrode>> SelectedElectrodesDelegate { get; set; }

        #endregion

        #region Properties

        public BrainImage BrainImage
        {
            get => GetProperty(() => BrainImage);
            set
            {
                SetProperty(() => BrainImage, value);
                // A null value is stored but leaves BackgroundImage unchanged.
                // ResetToStandardCommand relies on this after it loads the default picture.
                if (value != null)
                {
                    var stream = new MemoryStream(BrainImage.ImageData);
                    stream.Seek(0, SeekOrigin.Begin);
                    var imageSource = new BitmapImage();
                    imageSource.BeginInit();
                    imageSource.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad makes the bitmap read the whole stream during EndInit, so the decoded
                    // image does not depend on the stream afterwards.
                    imageSource.CacheOption = BitmapCacheOption.OnLoad;
                    imageSource.StreamSource = stream;
                    imageSource.EndInit();
                    BackgroundImage = imageSource;
                    // The view recomputes the grid frame from the new image's stored offsets and
                    // ratios; see ElectrodesGridActualPosition.
                    UpdateGridPositionDelegate?.Invoke();
                }
            }
        }

        public BrainImage DefaultBrainImage { get => GetProperty(() => DefaultBrainImage); set => SetProperty(() => DefaultBrainImage, value); }

        /// <summary>
        /// Returns true when its own flag is set and otherwise falls back to IsReadOnly, so a
        /// read-only window always reports the image as read-only.
        /// </summary>
        public bool IsImageReadOnly { get => GetProperty(() => IsImageReadOnly) ? true : IsReadOnly; set => SetProperty(() => IsImageReadOnly, value); }

        public bool IsReadOnly { get => GetProperty(() => IsReadOnly); set => SetProperty(() => IsReadOnly, value); }

        /// <summary>
        /// No wrapping class with OnPropertyChanged
        /// </summary>
        public IEnumerable<Electrode> PlainElectrodes
        {
            get
            {
                // A lazy projection: each enumeration unwraps whatever Electrodes holds at that
                // moment.
                return Electrodes.Select(x => x.Value);
            }

            set
            {
                // Bipolar electrodes are dropped here and never reach the editor. The rest are
                // wrapped and materialized into a list, so later filters work on a fixed set.
                Electrodes = value.Where(x => !x.IsBipolar).Select(x => new NotifyElectrode(x)).ToList();
            }
        }

        public IEnumerable<NotifyElectrode> Electrodes
        {
            get => GetProperty(() => Electrodes);
            set
            {
                SetProperty(() => Electrodes, value);
            }
        }

        public bool ShowCoordinatesGrid { get => GetProperty(() => ShowCoordinatesGrid); set => SetProperty(() => ShowCoordinatesGrid, value); }

        /// <summary>
        /// Invokes the view delegate on every read; an unset delegate throws
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<NotifyElectrode> SelectedElectrodes => SelectedElectrodesDelegate();

        /// <summary>
        /// Not cached: each enumeration filters Electrodes by IsInMap again, so counts taken after
        /// a change reflect it.
        /// </summary>
        public IEnumerable<NotifyElectrode> DisabledElectrodes => Electrodes.Where(x => !x.IsInMap);

        public ElectrodeGridData ElectrodesGrid { get => GetProperty(() => ElectrodesGrid); set => SetProperty(() => ElectrodesGrid, value); }

        /// <summary>
        /// Exposes the single grid as a one-element sequence, building a new array on every read.
        /// </summary>
        public IEnumerable<ElectrodeGridData> ElectrodesGridCollection => new[] { ElectrodesGrid };

        public ObservableCollection<GridStrip> GridStripCollection { get => GetProperty(() => GridStripCollection); set => SetProperty(() => GridStripCollection, value); }

        public BitmapImage BackgroundImage { get => GetProperty(() => BackgroundImage); set => SetProperty(() => BackgroundImage, value); }

        public Action<ElectrodePositionConfiguration> SaveAction { get; set; }

        /// <summary>
        /// The setter copies any incoming sequence into a new ObservableCollection.
        /// ConfigurationsCommand depends on this when it casts the property back to that type.
        /// </summary>
        public IEnumerable<string> Configurations { get => GetProperty(() => Configurations); set => SetProperty(() => Configurations, new ObservableCollection<string>(value)); }
        
        public Action<string, IEnumerable<Electrode>> SaveConfigurationAction { get; set; }

        /// <summary>
        /// Returns the electrodes stored under a name; ConfigurationsCommand matches them to the
        /// current electrodes by NotInvertingInputLabel.
        /// </summary>
        public Func<string, IEnumerable<Electrode>> LoadConfigurationAction { get; set; }

        public Action<string> DeleteConfigurationAction { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// Saves and closes. The background is encoded as JPEG, and the grid rectangle is stored
        /// relative to the fitted image size, so it can be rebuilt on a canvas of any size. Each
        /// read of the property builds a new command.
        /// </summary>
        public ICommand<object> ApplyAndExitCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The background is re-encoded as JPEG whatever its source, so a picture
                    // chosen in LoadFromFileCommand reaches SaveAction as JPEG bytes.
                    var encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(BackgroundImage));

                    byte[] imageData;
                    using (var ms = new MemoryStream())
                    {
                        encoder.Save(ms);
                        imageData = ms.ToArray();
                    }

                    var (height, width) = CanvasDimensionsDelegate();
                    var (actualH, actualW) = ImageActualDimensions(height, width);
                    var _ = ImageActualPosition((height, width), (actualH, actualW));

                    // Offset is twice the distance from the canvas centre to the grid centre,
                    // divided by the fitted image size. Example: canvas width 800, fitted width
                    // 600, grid Left 150 and Width 500 give (300 + 500 - 800) / 600 = 0, which is
                    // a centred grid, and a ratio of 500 / 600 ≈ 0.83.
                    SaveAction(new ElectrodePositionConfiguration
                    {
                        Electrodes = Electrodes.Select(x => x.Value),
                        Image = defaultImage ? null : new BrainImage
                        {
                            ImageData = imageData,
                            FrameOffsetX = (((2 * ElectrodesGrid.Left) + ElectrodesGrid.Width) - width) / actualW,
                            FrameOffsetY = (((2 * ElectrodesGrid.Top) + ElectrodesGrid.Height) - height) / actualH,
                            FrameRatioX = ElectrodesGrid.Width / actualW,
                            FrameRatioY = ElectrodesGrid.Height / actualH
                        }
                    });

                    // Marked as saved before closing, so OnWindowClosing does not ask again.
                    hasSaved = true;
                    CloseWindowDelegate?.Invoke();
                });
            }
        }

        /// <summary>
        /// Closes without saving; any prompt about unsaved changes is left to OnWindowClosing.
        /// </summary>
        public ICommand<object> CancelCommand => new DelegateCommand(() => { CloseWindowDelegate?.Invoke(); });

        /// <summary>
        /// Puts every electrode on the map. The list reference does not change, so the property
        /// change is raised by hand. The table and visibility refreshes that follow are invoked
        /// without a null check.
        /// </summary>
        public ICommand<object> ActivateAllCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var canBeModified = Electrodes.ToArray();
                    foreach (var electrode in canBeModified)
                    {
                        electrode.IsInMap = true;
                    }

                    RaisePropertyChanged(() => Electrodes);

                    RefreshTableDelegate();
                    RefreshElectrodesVisibilityDelegate();
                });
            }
        }

        /// <summary>
        /// Mirror of ActivateAllCommand that takes every electrode off the map.
        /// </summary>
        public ICommand<object> DeactivateAllCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var canBeModified = Electrodes.ToArray();
                    foreach (var electrode in canBeModified)
                    {
                        electrode.IsInMap = false;
                    }


                    RaisePropertyChanged(() => Electrodes);

                    RefreshTableDelegate();
                    RefreshElectrodesVisibilityDelegate();
                });
            }
        }

        /// <summary>
        /// The same steps as ActivateAllCommand, applied only to the electrodes the view reports as
        /// selected. The selection is copied with ToArray before any electrode changes.
        /// </summary>
        public ICommand<object> ActivateSelectedCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var canBeModified = SelectedElectrodes.ToArray();
                    foreach (var electrode in canBeModified)
                    {
                        electrode.IsInMap = true;
                    }


                    RaisePropertyChanged(() => Electrodes);

                    RefreshTableDelegate();
                    RefreshElectrodesVisibilityDelegate();
                });
            }
        }
        /// <summary>
        /// Takes only the selected electrodes off the map, using the same snapshot-then-refresh
        /// steps.
        /// </summary>
        public ICommand<object> DeactivateSelectedCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var canBeModified = SelectedElectrodes.ToArray();
                    foreach (var electrode in canBeModified)
                    {
                        electrode.IsInMap = false;
                    }

                    RaisePropertyChanged(() => Electrodes);

                    RefreshTableDelegate();
                    RefreshElectrodesVisibilityDelegate();
                });
            }
        }

        /// <summary>
        /// Sends every electrode that is off the map to latitude 0, longitude 0. PolarToCartesian
        /// turns this into relative (0, 0), the centre of the grid, so they all stack there. Only
        /// positions are refreshed, not visibility.
        /// </summary>
        public ICommand<object> ResetAllInactiveCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    foreach (var electrode in Electrodes.Where(e => !e.IsInMap))
                    {
                        electrode.MapLatitude = 0;
                        electrode.MapLongitude = 0;
                    }

                    RaisePropertyChanged(() => Electrodes);

                    RefreshTableDelegate();
                    RefreshElectrodesPositionDelegate();
                });
            }
        }

        public ICommand<object> AddGridStripCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    var unselectedElectrodes = DisabledElectrodes;
                    // A strip needs at least two electrodes that are off the map. Zero electrodes
                    // and one electrode produce different error messages.
                    if (unselectedElectrodes == null || unselectedElectrodes.Count() == 0)
                    {
                        ShowMessageWithTitleDelegate(_ResourceManager.GetString("Error"), _ResourceManager.GetString("NoUnselectedElectrodes"));
                        return;
                    }

                    if (unselectedElectrodes.Count() == 1)
                    {
                        ShowMessageWithTitleDelegate(_ResourceManager.GetString("Error"), _ResourceManager.GetString("NotEnoughUnselectedElectrodes"));
                        return;
                    }

                    // The dialog receives a list copy of the unmapped electrodes and a callback
                    // that runs with the finished strip.
                    var model = new AddGridStripDialogViewModel(unselectedElectrodes.ToList(), (m) =>
                    {
                        // OfType flattens the strip's electrode array and skips empty cells and
                        // anything that is not a NotifyElectrode. Each electrode it finds is kept
                        // off the map.
                        var electrodesToRemove = m.Electrodes.OfType<NotifyElectrode>().ToList();
                        foreach (var electrode in electrodesToRemove)
                        {
                            electrode.IsInMap = false;
                        }

                        // The strip is parented to the grid before it joins the collection.
                        m.Parent = ElectrodesGrid;
                        GridStripCollection.Add(m);
                    });

                    ShowAddGridStripDialogDelegate(_ResourceManager.GetString("AddGridStrip"), model);
                });
            }
        }

        public ICommand<object> ShowCoordinatesGridCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    ShowCoordinatesGrid = !ShowCoordinatesGrid;
                });
            }
        }

        public ICommand<object> LoadFromFileCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The filter offers .jpeg and .jpg as separate entries.
                    var ofd = new OpenFileDialog
                    {
                        Filter = "JPEG files (*.jpeg)|*.jpeg|JPG files (*.jpg)|*.jpg"
                    };

                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        var fileName = ofd.FileName;
                        // Unlike ResetToStandardCommand, this replaces only BackgroundImage.
                        // BrainImage and the grid position stay as they are.
                        BackgroundImage = new BitmapImage(new Uri(fileName, UriKind.Absolute));
                        defaultImage = false;
                        imageHasChanged = true;
                    }
                });
            }
        }

        public ICommand<object> ResetToStandardCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // DefaultBrainImage must be set. Its bytes are decoded the same way as in the
                    // BrainImage setter.
                    var stream = new MemoryStream(DefaultBrainImage.ImageData);
                    stream.Seek(0, SeekOrigin.Begin);
                    var imageSource = new BitmapImage();
                    imageSource.BeginInit();
                    imageSource.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    imageSource.CacheOption = BitmapCacheOption.OnLoad;
                    imageSource.StreamSource = stream;
                    imageSource.EndInit();
                    BackgroundImage = imageSource;

                    defaultImage = true;
                    // Cleared after BackgroundImage is set, so the setter's null branch leaves the
                    // default picture in place. With BrainImage null, ElectrodesGridActualPosition
                    // makes the grid cover the whole fitted image.
                    BrainImage = null;

                    this.UpdateGridPositionDelegate();
                    imageHasChanged = true;
                });
            }
        }

        public ICommand<object> ConfigurationsCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Relies on Configurations holding an ObservableCollection, which its setter
                    // guarantees. A save sends the current unwrapped electrodes under the chosen
                    // name.
                    var model = new ConfigurationDialogViewModel(Configurations as ObservableCollection<string>)
                    {
                        SaveConfigurationAction = (x) => this.SaveConfigurationAction(x, Electrodes.Select(y => y.Value)),
                        LoadConfigurationAction = x =>
                        {
                            var electrodes = LoadConfigurationAction(x);
                            var plainElectrodes = PlainElectrodes.ToList();
                            foreach (var electrode in plainElectrodes)
                            {
                                // Takes the first stored electrode with the same
                                // NotInvertingInputLabel. Its position is copied onto the current
                                // electrode.
                                var nameLookup = electrodes.FirstOrDefault(v => v.NotInvertingInputLabel == electrode.NotInvertingInputLabel);
                                if (nameLookup != null)
                                {
                                    electrode.MapLatitude = nameLookup.MapLatitude;
                                    electrode.MapLongitude = nameLookup.MapLongitude;
                                }
                                // An electrode with no match keeps its position but leaves the
                                // map. A matched electrode keeps its own IsInMap value, so loading
                                // a configuration never puts an electrode back on the map.
                                electrode.IsInMap = nameLookup != null && electrode.IsInMap;
                            }

                            // New wrappers are assigned as a new list, which raises the change
                            // notification for Electrodes before positions are redrawn.
                            Electrodes = plainElectrodes.Select(y => new NotifyElectrode(y)).ToList();

                            RefreshElectrodesPositionDelegate();
                        },
                        DeleteConfigurationAction = (x) => this.DeleteConfigurationAction(x)
                    };

                    ShowConfigurationDialogDelegate(_ResourceManager.GetString("Configurations"), model);
                });
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Falls back to the standard picture when the host gave no BrainImage. That reset sets
        /// imageHasChanged, so the flag is cleared afterwards to keep the automatic load from
        /// counting as an edit.
        /// </summary>
        public void Init()
        {
            if (BrainImage == null)
            {
                defaultImage = true;
                this.ResetToStandardCommand.Execute(null);
                imageHasChanged = false;
            }
            else
            {
                defaultImage = false;
            }
        }

        public ElectrodePositionSetupViewModel()
        {
            // The grid starts with zero size. Until the view sets a real rectangle,
            // AbsoluteToRelative divides by zero and yields infinity or NaN, which the move checks
            // reject.
            ElectrodesGrid = new ElectrodeGridData { Height = 0, Width = 0, Left = 0, Top = 0 };

            GridStripCollection = new ObservableCollection<GridStrip>();

            imageHasChanged = false;
            hasSaved = false;
        }

        /// <summary>
        /// Returns whether the window may close. It prompts only when an electrode reports
        /// HasChanged or the image changed, and nothing has been saved through ApplyAndExitCommand.
        /// </summary>
        public bool OnWindowClosing()
        {
            var shouldClose = true;
            if ((Electrodes.Any(e => e.HasChanged) || this.imageHasChanged) && !this.hasSaved)
            {
                var result = this.GetService<IMessageBoxService>()?.ShowMessage(this.resMgr.GetString("StrSaveChanges"), "",
                   MessageButton.YesNoCancel, MessageIcon.Warning);

                // A missing IMessageBoxService gives a null result, and the window then closes
                // without saving.
                if (result != null)
                {
                    switch (result)
                    {
                        // Performs the same save as ApplyAndExitCommand, but hasSaved is not set
                        // and CloseWindowDelegate is not called.
                        case MessageResult.Yes:
                            var encoder = new JpegBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(this.BackgroundImage));

                            byte[] imageData;
                            using (var ms = new MemoryStream())
                            {
                                encoder.Save(ms);
                                imageData = ms.ToArray();
                            }

                            var (height, width) = this.CanvasDimensionsDelegate();
                            var (actualH, actualW) = this.ImageActualDimensions(height, width);
                            var _ = this.ImageActualPosition((height, width), (actualH, actualW));

                            this.SaveAction(new ElectrodePositionConfiguration
                            {
                                Electrodes = this.Electrodes.Select(x => x.Value),
                                Image = this.defaultImage ? null : new BrainImage
                                {
                                    ImageData = imageData,
                                    FrameOffsetX = (((2 * this.ElectrodesGrid.Left) + this.ElectrodesGrid.Width) - width) / actualW,
                                    FrameOffsetY = (((2 * this.ElectrodesGrid.Top) + this.ElectrodesGrid.Height) - height) / actualH,
                                    FrameRatioX = this.ElectrodesGrid.Width / actualW,
                                    FrameRatioY = this.ElectrodesGrid.Height / actualH
                                }
                            });

                            shouldClose = true;
                            break;
                        // Cancel is the only answer that keeps the window open.
                        case MessageResult.Cancel:
                            shouldClose = false;
                            break;
                        case MessageResult.No:
                            shouldClose = true;
                            break;
                        default:
                            shouldClose = true;
                            break;
                    }

                }
                else
                {
                    shouldClose = true;
                }
            }

            return shouldClose;
        }


        #region Utilities

        #region Sizes and offsets

        /// <summary>
        /// Fits the background into the canvas while keeping its aspect ratio. Example: a 1000×500
        /// image on an 800 wide, 600 high canvas gives 800 wide and 400 high; a 500×1000 image on
        /// that canvas gives 300 wide and 600 high.
        /// </summary>
        public (double height, double width) ImageActualDimensions(double canvasH, double canvasW)
        {
            // Calculate aspect ratio of the background image
            var imageAspectRatio = (double)this.BackgroundImage.Width / this.BackgroundImage.Height;
            var canvasAspectRatio = canvasW / canvasH;

            // Adjust distances and proportions according to the image aspect ratio.
            double imageHeight, imageWidth;
            // An image that is relatively taller than the canvas fills the height; otherwise it
            // fills the width.
            if (imageAspectRatio <= canvasAspectRatio)
            {
                imageHeight = canvasH;
                imageWidth = canvasH * imageAspectRatio;
            }
            else
            {
                imageWidth = canvasW;
                imageHeight = canvasW * this.BackgroundImage.Height / this.BackgroundImage.Width;
            }

            return (imageHeight, imageWidth);
        }

        /// <summary>
        /// Returns the empty margin on each side of a centred image. For the 800×600 canvas and the
        /// 800×400 image above, that is 100 vertically and 0 horizontally.
        /// </summary>
        public (double vert, double horiz) ImageActualPosition((double height, double width) canvas, (double height, double width) image)
        {
            return (Math.Abs(canvas.height - image.height) / 2, Math.Abs(canvas.width - image.width) / 2);
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Maps an element's top-left canvas position to grid-relative coordinates, where -1 and 1
        /// are the grid edges. Adding elemH and elemW moves the point to the element's centre.
        /// Example: grid Top 100 and Height 400 with top 295 give (295 - 100 + 5) * 2 / 400 - 1 =
        /// 0, the centre.
        /// </summary>
        public (double rh, double rw) AbsoluteToRelative(double top, double left, double elemH = 5, double elemW = 5)
        {
            var hR = ((top - this.ElectrodesGrid.Top + elemH) * 2 / this.ElectrodesGrid.Height) - 1;
            var wR = ((left - this.ElectrodesGrid.Left + elemW) * 2 / this.ElectrodesGrid.Width) - 1;
            return (hR, wR);
        }

        /// <summary>
        /// Exact inverse of AbsoluteToRelative. Relative 0 with grid Top 100 and Height 400 gives
        /// 100 + 200 - 5 = 295.
        /// </summary>
        public (double ah, double aw) RelativeToAbsolute(double top, double left, double elemH = 5, double elemW = 5)
        {
            var h = this.ElectrodesGrid.Top + ((top + 1) * this.ElectrodesGrid.Height / 2) - elemH;
            var w = this.ElectrodesGrid.Left + ((left + 1) * this.ElectrodesGrid.Width / 2) - elemW;
            return (h, w);
        }

        /// <summary>
        /// Latitude is the distance from the grid centre in degrees, with 90 at the edge, and
        /// longitude is the angle. Example: latitude 90 at longitude 90 gives (-1, 0), the top
        /// edge.
        /// </summary>
        public (double lat, double lon) PolarToCartesian(double latitude, double longitude)
        {
            var long_rad = longitude * Math.PI / 180;
            // The four axis angles return exact zeros, so that sin(π) and similar residues such as
            // 1.2e-16 do not leave an electrode slightly off the axis.
            var y = longitude == 0 || longitude == 180 ? 0 : Math.Sin(long_rad);
            var x = longitude == 90 || longitude == 270 ? 0 : Math.Cos(long_rad);

            // Whatever the tuple names say, the first value is vertical and the second horizontal;
            // ElectrodeActualPosition deconstructs it as (y, x). The sine is negated to match the
            // Y negation in CartesianToPolar.
            return (-latitude * y / 90, latitude * x / 90);
        }

        /// <summary>
        /// Inverse of PolarToCartesian, taking horizontal X first and vertical Y second. Latitude
        /// is 90 times the distance from the centre, so any point beyond the ellipse inscribed in
        /// the grid has a latitude above 90.
        /// </summary>
        public (double latitude, double longitude) CartesianToPolar(double X, double Y)
        {
            Y = -Y;
            double lat, lon;
            // double.Epsilon is the smallest positive double, so these tests effectively check for
            // exact zero.
            if (Math.Abs(X) < double.Epsilon && Math.Abs(Y) < double.Epsilon)
            {
                lat = lon = 0;
            }
            else if (Math.Abs(Y) <= double.Epsilon)
            {
                // A point on the horizontal axis: X = -0.5 gives latitude 45, longitude 180.
                lat = Math.Abs(X) * 90;
                lon = X >= 0 ? 0 : 180;
            }
            else if (Math.Abs(X) <= double.Epsilon)
            {
                lat = Math.Abs(Y) * 90;
                lon = Y >= 0 ? 90 : 270;
            }
            else
            {
                // Atan returns an angle between -90 and 90 degrees; the quadrant is restored
                // below. Either branch yields 90 times the distance from the centre.
                var o = Math.Atan(Y / X);

                // Example: X 0.5 and Y 0.5 after negation give o = π/4, so the sine branch runs,
                // with latitude 45 / 0.7071 ≈ 63.6 and longitude 45.
                if (o < Math.PI / 4)
                {
                    lat = Math.Abs((X * 90) / Math.Cos(o));
                }
                else
                {
                    lat = Math.Abs((Y * 90) / Math.Sin(o));
                }

                lon = o * 180 / Math.PI;

                // Points left of centre get 180 added, and points in the lower right get 360
                // added, so the longitude ends between 0 and 360.
                if (X < 0)
                {
                    lon += 180;
                }
                else if (Y < 0)
                {
                    lon += 360;
                }

                // normalize
                if (lon == 360)
                {
                    // A longitude of 360 is turned into 0 so the same direction is reported one
                    // way.
                    lon = 0;
                }
            }

            return (lat, lon);
        }



        #endregion

        /// <summary>
        /// Returns false as soon as the position in actualPosition, converted to relative and then
        /// polar coordinates, lies beyond latitude 90. A strip with no rows or columns returns
        /// true.
        /// </summary>
        public bool CanResizeGridStrip(GridStrip s, (double height, double width) dimensions, (double top, double left) offsets, (double actualH, double actualW) actualPosition)
        {
            for (var i = 0; i < s.Electrodes.GetLength(0); i++)
            {
                for (var j = 0; j < s.Electrodes.GetLength(1); j++)
                {
                    var (actualH, actualW) = actualPosition;
                    var hR = AbsoluteToRelative(actualH, actualW).rh;
                    var wR = AbsoluteToRelative(actualH, actualW).rw;

                    var pR = CartesianToPolar(wR, hR);

                    // Written as negated comparisons so that a NaN result, for example from a
                    // zero-size grid, also fails.
                    if (!(pR.latitude <= 90) || !(pR.longitude <= 360))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Keeps a strip at the same fraction of the grid size from the grid's top-left corner
        /// after the grid moves or resizes. Example: old grid top 100 and height 400 with strip top
        /// 200 give a fraction of -0.25; a new grid at top 50 and height 800 puts the strip at 50 +
        /// 200 = 250.
        /// </summary>
        public (double vert, double horiz) GridStripActualPosition(GridStrip s, (double height, double width) originalGridDimension, (double vert, double horiz) originalGridPosition)
        {
            var (hGDim, wGDim) = originalGridDimension;
            var (hG, wG) = originalGridPosition;

            var deltaHGridStrip = hG - s.Top;
            var deltaWGridStrip = wG - s.Left;

            var deltaHGridStripPct = deltaHGridStrip / hGDim;
            var deltaWGridStripPct = deltaWGridStrip / wGDim;

            var deltaH = deltaHGridStripPct * this.ElectrodesGrid.Height;
            var deltaW = deltaWGridStripPct * this.ElectrodesGrid.Width;

            return (this.ElectrodesGrid.Top - deltaH, this.ElectrodesGrid.Left - deltaW);
        }

        /// <summary>
        /// Turns the electrode's latitude and longitude into a relative point, then into the
        /// top-left canvas position for a default-sized element.
        /// </summary>
        public (double actualH, double actualW) ElectrodeActualPosition(NotifyElectrode e)
        {
            var (y, x) = this.PolarToCartesian(e.MapLatitude, e.MapLongitude);
            var (actualH, actualW) = RelativeToAbsolute(y, x);
            return (actualH, actualW);
        }

        /// <summary>
        /// Returns (height, width, top, left) for the grid. Without a BrainImage, the grid is the
        /// fitted image itself. With one, it reverses the offsets and ratios stored by the save,
        /// rebuilt for the current canvas size.
        /// </summary>
        public (double height, double width, double vert, double horiz) ElectrodesGridActualPosition(double canvasH, double canvasW)
        {
            var (imageH, imageW) = ImageActualDimensions(canvasH, canvasW);
            var (vert, horiz) = ImageActualPosition((canvasH, canvasW), (imageH, imageW));

            if (BrainImage == null)
            {
                return (imageH, imageW, vert, horiz);
            }

            var ratioW = BrainImage.FrameRatioX * imageW;
            var ratioH = BrainImage.FrameRatioY * imageH;

            // Example: canvas 800, fitted width 600, offset 0 and ratio 0.833 give 100 + 600 *
            // 0.167 / 2 = 150, the Left that produced those values.
            var actualH = (canvasH - imageH) / 2 + (imageH * (1 + BrainImage.FrameOffsetY - BrainImage.FrameRatioY) / 2);
            var actualW = (canvasW - imageW) / 2 + (imageW * (1 + BrainImage.FrameOffsetX - BrainImage.FrameRatioX) / 2);

            return (ratioH, ratioW, actualH, actualW);
        }

        /// <summary>
        /// For an electrode, converts the new top-left offsets into latitude and longitude and
        /// stores them on it, returning those angles despite the tuple names. For a strip, it
        /// stores Top and Left. Every other case returns (0, 0).
        /// </summary>
        public (double newH, double newW) ItemPositionChanging(object context, (double h, double w) offsets)
        {
            var (top, left) = offsets;

            if (context is NotifyElectrode electrode)
            {
                var (yR, xR) = AbsoluteToRelative(top, left);
                var (latitude, longitude) = CartesianToPolar(xR, yR);

                electrode.MapLatitude = latitude;
                electrode.MapLongitude = longitude;

                return (latitude, longitude);
            }
            else if (context is GridStrip strip)
            {
                strip.Top = top;
                strip.Left = left;

                return (0, 0);
            }

            return (0, 0);
        }

        /// <summary>
        /// Get the absolute position that an electrode should be in if placed in the grid strip
        /// (used to draw placeholder)
        /// </summary>
        public (double actualH, double actualW) ElectrodeActualPositionInGridStrip(GridStrip s, (int, int) position)
        {
            // The cell size is halved after the 2-pixel margin is taken off each side, and the 5
            // matches the default element offset in RelativeToAbsolute. Example: a strip 104 high
            // with 2 rows gives 25 per cell, so row 1 sits at 25 + 2 + 7.5 = 34.5 below the
            // strip's Top.
            const double margin = 2;
            var (toI, toJ) = position;
            var numR = s.Electrodes.GetLength(0);
            var numC = s.Electrodes.GetLength(1);

            var heightForEachElectrode = (s.Height - 4) / numR / 2;
            var widthForEachElectrode = (s.Width - 4) / numC / 2;


            var deltaH = heightForEachElectrode * toI + margin + (heightForEachElectrode / 2 - 5);
            var deltaW = widthForEachElectrode * toJ + margin + (widthForEachElectrode / 2 - 5);

            return (deltaH + s.Top, deltaW + s.Left);
        }

        /// <summary>
        /// Raises the change for Electrodes by hand and refreshes the table after a drag ends;
        /// RefreshTableDelegate is invoked without a null check.
        /// </summary>
        public void ItemPositionChanged(object ctx)
        {
            this.RaisePropertyChanged(() => this.Electrodes);
            this.RefreshTableDelegate();
        }

        /// <summary>
        /// Performs the same conversion as ItemPositionChanging without storing anything on an
        /// electrode.
        /// </summary>
        public (double latitude, double longitude) XYToLatLon((double top, double left) offsets)
        {
            var (top, left) = offsets;
            var (yR, xR) = AbsoluteToRelative(top, left);
            return (CartesianToPolar(xR, yR));
        }


        /// <summary>
        /// Read-only mode blocks every move. Otherwise, the drag offsets are added to the
        /// electrode's current canvas position, and the move is allowed only if the result stays
        /// within latitude 90.
        /// </summary>
        public bool ElectrodeItemCanMove(object context, (double h, double w) offsets)
        {
            if (this.IsReadOnly)
            {
                return false;
            }
            var (top, left) = offsets;
            if (context is NotifyElectrode electrode)
            {
                var (h, w) = ElectrodeActualPosition(electrode);
                h += left; w += top;
                var (yR, xR) = AbsoluteToRelative(h, w);
                var (latitude, longitude) = CartesianToPolar(xR, yR);

                return latitude <= 90 && longitude <= 360;
            }

            return false;
        }

        /// <summary>
        /// Checks every cell of the strip against latitude 90 after applying the drag offsets.
        /// actualPositions must hold at least one position per cell, in row-major order; fewer
        /// entries throw IndexOutOfRangeException. Any context other than a GridStrip returns
        /// false.
        /// </summary>
        public bool ElectrodeGridStripCanMove(object context, (double h, double w) offsets, IEnumerable<(double h, double w)> actualPositions)
        {
            if (this.IsReadOnly)
            {
                return false;
            }
            var (top, left) = offsets;
            var pos = actualPositions.ToArray();
            var i = 0;
            if (context is GridStrip strip)
            {
                for (var row = 0; row < strip.Electrodes.GetLength(0); row++)
                {
                    for (var col = 0; col < strip.Electrodes.GetLength(1); col++)
                    {
                        var (h, w) = pos[i];

                        ++i;

                        h += left; w += top;

                        var (yR, xR) = AbsoluteToRelative(h, w);
                        var (latitude, longitude) = CartesianToPolar(xR, yR);

                        if (!(latitude <= 90) || !(longitude <= 360))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }


        #endregion

        #endregion
    }
}
