/*
 * Backs a dialog for editing the setup event definitions of one EEG window. The constructor gets
 * that window's EegService by id and loads its setup definitions into EventMarkerDefinitions, the
 * list the dialog binds to and edits in place. The window properties ask for a maximized,
 * resizable window with a manual 800 by 600 size. Running CommandSave writes the list back through
 * the same service's event service. HasChanged starts false and turns true only after a save with
 * a non-null list.
 */
namespace Zendeza.Controls.EventManagement.ViewModel
{
    using System.Windows;

    using DevExpress.Mvvm;

    using Zendeza.Controls.Core.ViewModelContracts;
    using Zendeza.Domain.Entities;
    using Zendeza.EegReviewX.Services;
    using Zendeza.Framework.Utility;
    using Zendeza.Services.Settings;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>Provides setup event definition settings.</summary>
    public sealed class EventSetupDialogModel : ViewModelBase, IDialogOption
    {
        /// <summary>Settings service reference.</summary>
        private readonly ISettingsService settingsService = IocServiceContainer.GetService<ISettingsService>();

        /// <summary>Command Save().</summary>
        private DelegateCommand commandSave;

        /// <summary>Window ID.</summary>
        private readonly int id;

        /// <summary>Visit service.</summary>
        private readonly EegService visitService;

        /// <summary>Initializes a new instance of the EventSetupDialogModel class.</summary>
        /// <param name="id">Window ID</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Null")]
        public EventSetupDialogModel(int id)
        {
            this.id = id;
            // The id passed in selects which EegService instance the container returns, and the
            // Save command writes back through this same instance, so definitions are read from
            // and saved to one service.
            this.visitService = IocServiceContainer.GetService<EegService>(id);
            this.visitService.GetMultiExamInfoTrace();

            // Get event setup definitions
            this.EventMarkerDefinitions = this.visitService.EventService.GetSetupEventDefinitions();
        }

        /// <summary>Gets window state.</summary>
        public WindowState WindowState
        {
            get
            {
                // Because the state is Maximized and sizing is Manual, the 800 by 600 Width and
                // Height below apply only when the window is restored from maximized.
                return WindowState.Maximized;
            }
        }

        /// <summary>Gets window resize mode.</summary>
        public ResizeMode ResizeMode
        {
            get
            {
                return ResizeMode.CanResize;
            }
        }

        /// <summary>Gets window style.</summary>
        public WindowStyle WindowStyle
        {
            get
            {
                return WindowStyle.SingleBorderWindow;
            }
        }

        /// <summary>Gets window size to content behavior.</summary>
        public SizeToContent SizeToContent
        {
            get
            {
                return SizeToContent.Manual;
            }
        }

        /// <summary>Gets dialog width.</summary>
        public double Width
        {
            get
            {
                return 800;
            }
        }

        /// <summary>Gets dialog height.</summary>
        public double Height
        {
            get
            {
                return 600;
            }
        }

        /// <summary>Gets or sets event marker definitions.</summary>
        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get
            {
                // GetProperty and SetProperty from the DevExpress ViewModelBase keep the value by
                // property name and raise PropertyChanged only when the new value differs, so
                // assigning the same list reference again sends no notification.
                return this.GetProperty(() => this.EventMarkerDefinitions);
            }

            set
            {
                this.SetProperty(() => this.EventMarkerDefinitions, value);
            }
        }

        /// <summary>Gets command Save.</summary>
        public DelegateCommand CommandSave
        {
            get
            {
                // The command is created on first read and then reused, so every binding that
                // reads this property gets the same instance.
                if (this.commandSave == null)
                {
                    this.commandSave = new DelegateCommand(() =>
                    {
                        // With no list loaded, nothing is saved and HasChanged keeps its current
                        // value.
                        if (this.EventMarkerDefinitions != null)
                        {
                            this.visitService.EventService.SetSetupEventDefinitions(this.EventMarkerDefinitions);
                            // Set only after the service call returns, so if
                            // SetSetupEventDefinitions throws, HasChanged stays false.
                            this.HasChanged = true;
                        }
                    }, () => true);
                }

                return this.commandSave;
            }
        }

        /// <summary>Gets a value indicating whether data has changed.</summary>
        public bool HasChanged { get; private set; }
    }
}
