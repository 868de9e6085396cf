// Stand-in for DevExpress.Mvvm (not served): DataAnnotations, POCO and Native helpers, written from the project's calls.
using System;
using System.Windows.Input;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>Marks a method as a command of a view model. Only the marker is kept: the methods carrying it are called directly.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute()
        {
        }

        public CommandAttribute(bool isCommand)
        {
            IsCommand = isCommand;
        }

        public bool IsCommand { get; private set; } = true;
    }

    /// <summary>Marks a property as read-only for editors.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class ReadOnlyAttribute : Attribute
    {
        public ReadOnlyAttribute()
        {
        }

        public ReadOnlyAttribute(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        public bool IsReadOnly { get; private set; } = true;
    }
}

namespace DevExpress.Mvvm.POCO
{
    public static class ViewModelSource
    {
        public static T Create<T>() where T : class, new()
        {
            return new T();
        }
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class DelegateCommandFactory
    {
        public static DelegateCommand Create(Action executeMethod)
        {
            return new DelegateCommand(executeMethod);
        }

        public static DelegateCommand Create(Action executeMethod, Func<bool> canExecuteMethod)
        {
            return new DelegateCommand(executeMethod, canExecuteMethod);
        }

        public static DelegateCommand<object> Create(Action<object> executeMethod)
        {
            return new DelegateCommand<object>(executeMethod);
        }

        public static DelegateCommand<T> Create<T>(Action<T> executeMethod)
        {
            return new DelegateCommand<T>(executeMethod);
        }

        public static DelegateCommand<T> Create<T>(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            return new DelegateCommand<T>(executeMethod, canExecuteMethod);
        }
    }
}
