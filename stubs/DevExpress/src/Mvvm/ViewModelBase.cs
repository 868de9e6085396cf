// Stand-in for DevExpress.Mvvm (not served): BindableBase and ViewModelBase, written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace DevExpress.Mvvm
{
    /// <summary>Raises PropertyChanged and keeps property values by name for GetProperty/SetProperty.</summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> propertyValues = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;
            if (body is MemberExpression member)
                return member.Member.Name;
            throw new ArgumentException("The expression must name a property.", nameof(expression));
        }

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            object value;
            return propertyValues.TryGetValue(GetPropertyName(expression), out value) ? (T)value : default(T);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            return SetProperty(expression, value, (Action)null);
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value, Action changedCallback)
        {
            string name = GetPropertyName(expression);
            object old;
            if (propertyValues.TryGetValue(name, out old) ? EqualityComparer<T>.Default.Equals((T)old, value) : EqualityComparer<T>.Default.Equals(default(T), value))
                return false;
            propertyValues[name] = value;
            RaisePropertyChanged(name);
            changedCallback?.Invoke();
            return true;
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value, Action<T> changedCallback)
        {
            T oldValue = GetProperty(expression);
            return SetProperty(expression, value, () => changedCallback?.Invoke(oldValue));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> expression)
        {
            RaisePropertyChanged(GetPropertyName(expression));
        }
    }

    /// <summary>A view model that can be handed a parent view model.</summary>
    public interface ISupportParentViewModel
    {
        object ParentViewModel { get; set; }
    }

    /// <summary>A view model that holds services registered for it by the view.</summary>
    public interface ISupportServices
    {
        IServiceContainer ServiceContainer { get; }
    }

    public interface IServiceContainer
    {
        void RegisterService(object service);
        void UnregisterService(object service);
        T GetService<T>() where T : class;
    }

    /// <summary>Services registered for one view model; a miss is looked up in the parent view model.</summary>
    public class ServiceContainer : IServiceContainer
    {
        private readonly List<object> services = new List<object>();
        private readonly object owner;

        public ServiceContainer(object owner)
        {
            this.owner = owner;
        }

        public void RegisterService(object service)
        {
            if (service != null && !services.Contains(service))
                services.Add(service);
        }

        public void UnregisterService(object service)
        {
            services.Remove(service);
        }

        public T GetService<T>() where T : class
        {
            // The last registered service of the type wins, and on a miss the parent view model is
            // searched. Keyed services and a ServiceSearchMode are not kept in this stub, so the
            // search is always local first.
            for (int i = services.Count - 1; i >= 0; i--)
                if (services[i] is T found)
                    return found;
            var parent = (owner as ISupportParentViewModel)?.ParentViewModel as ISupportServices;
            return parent == null || ReferenceEquals(parent, owner) ? null : parent.ServiceContainer.GetService<T>();
        }
    }

    public class ViewModelBase : BindableBase, ISupportParentViewModel, ISupportServices
    {
        private IServiceContainer serviceContainer;
        private object parentViewModel;

        public ViewModelBase()
        {
        }

        IServiceContainer ISupportServices.ServiceContainer { get { return ServiceContainer; } }

        protected IServiceContainer ServiceContainer
        {
            get { return serviceContainer ?? (serviceContainer = new ServiceContainer(this)); }
        }

        object ISupportParentViewModel.ParentViewModel
        {
            get { return parentViewModel; }
            set
            {
                // DevExpress throws InvalidOperationException when a view model is made its own
                // parent. This stub accepts that, and only the ReferenceEquals check in
                // ServiceContainer.GetService stops the lookup from recursing into itself.
                if (ReferenceEquals(parentViewModel, value))
                    return;
                parentViewModel = value;
                OnParentViewModelChanged(value);
            }
        }

        protected object ParentViewModel { get { return parentViewModel; } }

        protected virtual void OnParentViewModelChanged(object parentViewModel)
        {
        }

        protected T GetService<T>() where T : class
        {
            return ServiceContainer.GetService<T>();
        }
    }
}
