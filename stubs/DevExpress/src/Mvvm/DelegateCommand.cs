// Stand-in for DevExpress.Mvvm (not served): DelegateCommand, DelegateCommand<T> and ICommand<T>, written from the project's calls.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public interface ICommand<T> : ICommand
    {
        bool CanExecute(T param);
        void Execute(T param);
    }

    /// <summary>Runs an action with a typed parameter, guarded by an optional canExecute.</summary>
    public class DelegateCommand<T> : ICommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;
        private readonly bool useCommandManager;
        private EventHandler canExecuteChanged;
        private bool requeryHooked;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod) : this(executeMethod, canExecuteMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool? useCommandManager)
        {
            execute = executeMethod;
            canExecute = canExecuteMethod;
            // A null useCommandManager always becomes true here. DevExpress takes it from the
            // static CommandBase.DefaultUseCommandManager, which is true unless changed, and this
            // stub has no such setting.
            this.useCommandManager = useCommandManager ?? true;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                if (useCommandManager)
                    HookRequery(value, true);
            }
            remove
            {
                canExecuteChanged -= value;
                if (useCommandManager)
                    HookRequery(value, false);
            }
        }

        // Kept apart so that a command nobody binds never loads the WPF input assembly.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HookRequery(EventHandler handler, bool add)
        {
            requeryHooked = true;
            if (add)
                CommandManager.RequerySuggested += handler;
            else
                CommandManager.RequerySuggested -= handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InvalidateRequery()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(T parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                execute?.Invoke(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            canExecuteChanged?.Invoke(this, EventArgs.Empty);
            if (requeryHooked)
                InvalidateRequery();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(ConvertParameter(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(ConvertParameter(parameter));
        }

        /// <summary>A XAML CommandParameter often arrives as a string; it is converted to T.</summary>
        private static T ConvertParameter(object parameter)
        {
            if (parameter == null)
                return default(T);
            if (parameter is T typed)
                return typed;
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum && parameter is string name)
                return (T)Enum.Parse(target, name);
            TypeConverter converter = TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(parameter.GetType()))
                return (T)converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, parameter);
            return (T)Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Runs an action without parameter, guarded by an optional canExecute.</summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        /// <summary>
        /// Here DelegateCommand derives from DelegateCommand&lt;object&gt;, so it is also an
        /// ICommand&lt;object&gt;. In DevExpress both derive from a shared
        /// DelegateCommandBase&lt;T&gt;, and neither derives from the other.
        /// </summary>
        public DelegateCommand(Action executeMethod) : this(executeMethod, null, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod) : this(executeMethod, canExecuteMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool? useCommandManager)
            : base(p => executeMethod?.Invoke(), canExecuteMethod == null ? (Func<object, bool>)null : p => canExecuteMethod(), useCommandManager)
        {
        }

        public void Execute()
        {
            Execute(null);
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }
    }
}
