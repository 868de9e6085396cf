/*
 * Holds a new configuration name, a selected configuration and a list of configuration names for
 * binding. Its four commands each execute an empty action.
 */
using DevExpress.Mvvm;
using System.Collections.Generic;

namespace Zendeza.Controls.ElectrodePosition.ViewModel
{
    public class ConfigurationViewModel : ViewModelBase
    {
        public string NewConfigurationName { get => GetProperty(() => NewConfigurationName); set => SetProperty(() => NewConfigurationName, value); }
        
        /// <summary>
        /// Plain auto-property with no change notification, unlike the other two properties, so
        /// bindings are not told when it changes.
        /// </summary>
        public string SelectedConfiguration { get; set; }
        
        public IEnumerable<string> Configurations { get => GetProperty(() => Configurations); set => SetProperty(() => Configurations, value); }

        public ICommand<object> SaveCommand
        {
            get
            {
                // Each get returns a new command whose action has an empty body. Running it
                // changes nothing.
                return new DelegateCommand(
                    () =>
                    {
                    });
            }
        }

        public ICommand<object> DeleteCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                    });
            }
        }

        public ICommand<object> LoadCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                    });
            }
        }

        public ICommand<object> CancelCommand
        {
            get
            {
                return new DelegateCommand(
                    () =>
                    {
                    });
            }
        }
    }
}
