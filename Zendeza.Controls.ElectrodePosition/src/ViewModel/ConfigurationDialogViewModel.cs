/*
 * Manages a list of named configurations in a dialog, letting the user load, save or delete one
 * through callbacks set by the owner. The first entry in Configurations is treated as the default:
 * its hint text differs and delete ignores it. Save rejects blank names and names that differ only
 * in letter case from existing ones, and reports these cases through ShowMessageDelegate using
 * localized strings. Save and delete update the bound collection and invoke their actions, so the
 * caller's storage and the list stay in step. Changing SelectedConfig refreshes the hint text and
 * the selection flag that depend on it.
 */
using DevExpress.Mvvm;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Zendeza.Controls.ElectrodePosition.ViewModel
{
    public class ConfigurationDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Localized messages are read by key from the resources of the assembly that contains this
        /// class.
        /// </summary>
        private readonly ResourceManager _ResourceManager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public ConfigurationDialogViewModel(ObservableCollection<string> configurations)
        {
            Configurations = configurations;
        }

        #region Properties
        public ObservableCollection<string> Configurations { get => GetProperty(() => Configurations); set => SetProperty(() => Configurations, value); }

        public string NewConfigName { get => GetProperty(() => NewConfigName); set => SetProperty(() => NewConfigName, value); }

        public string SuggestionText
        {
            get
            {
                // The hint is chosen by the selection. No selection asks the user to write a name.
                // The first entry shows the default-configuration text, and any other entry shows
                // the general text.
                if (SelectedConfig == null)
                {
                    return _ResourceManager.GetString("ConfigurationWriteSuggestion");
                }
                else if (SelectedConfig == Configurations.FirstOrDefault())
                {
                    return _ResourceManager.GetString("DefaultConfiguration");
                }
                else
                {
                    return _ResourceManager.GetString("AnyConfiguration");

                }
            }
        }

        /// <summary>
        /// SuggestionText and IsConfigSelected are computed from this value, so their change
        /// notifications are raised by hand.
        /// </summary>
        public string SelectedConfig { get => GetProperty(() => SelectedConfig); set { SetProperty(() => SelectedConfig, value); RaisePropertyChanged("SuggestionText"); RaisePropertyChanged("IsConfigSelected"); } }

        public bool IsConfigSelected
        {
            get
            {
                // Treats an empty name the same as no selection.
                if (string.IsNullOrEmpty(SelectedConfig))
                {
                    return false; 
                }
                return true;
            }
        }
        #endregion Properties

        #region Actions

        public Action<string> SaveConfigurationAction { get; set; }

        public Action<string> LoadConfigurationAction { get; set; }

        public Action<string> DeleteConfigurationAction { get; set; }

        public Action CloseWindowDelegate { get; set; }

        public Action<string> ShowMessageDelegate { get; set; }
        #endregion Actions

        #region Commands
        public ICommand<object> LoadCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Load runs only when something is selected, but the window closes either way.
                    if (SelectedConfig != null)
                    {
                        LoadConfigurationAction.Invoke(SelectedConfig);
                    }
                    CloseWindowDelegate?.Invoke();
                });
            }
        }

        public ICommand<object> CancelCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    CloseWindowDelegate?.Invoke();
                });
            }
        }

        public ICommand<object> SaveCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (!string.IsNullOrWhiteSpace(NewConfigName))
                    {
                        // The duplicate check lowercases both sides, so "Setup" and "setup" count
                        // as the same name.
                        if (Configurations.Any(x => x.ToLower() == NewConfigName.ToLower()))
                        {
                            ShowMessageDelegate.Invoke(_ResourceManager.GetString("ConfigurationAlreadyPresent"));
                            return;
                        }
                        // The caller saves the configuration first, and only then does the name
                        // appear in the list.
                        SaveConfigurationAction.Invoke(NewConfigName);
                        Configurations.Add(NewConfigName);
                    }
                    else
                    {
                        ShowMessageDelegate.Invoke(_ResourceManager.GetString("ConfigurationEmpty"));
                    }
                });
            }
        }

        public ICommand<object> DeleteCommand
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    if (SelectedConfig != null)
                    {
                        // The first configuration is the default and cannot be deleted. The
                        // command returns without any message.
                        if (SelectedConfig == Configurations.FirstOrDefault())
                        {
                            return;
                        }
                        // The name is copied first, so the delete action still receives it even if
                        // SelectedConfig changes while the collection is updated.
                        var configToDelete = SelectedConfig;
                        Configurations.Remove(SelectedConfig);
                        DeleteConfigurationAction.Invoke(configToDelete);
                    }
                    else
                    {
                        ShowMessageDelegate.Invoke(_ResourceManager.GetString("ConfigurationUnselected"));
                    }
                    
                });
            }
        }
        #endregion Commands
    }
}
