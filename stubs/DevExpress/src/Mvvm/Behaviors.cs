// Stand-in for DevExpress.Mvvm.UI (not served): behaviours attached through Interaction.Behaviors, and ServiceBase, written from the project's calls.
using System;
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>Something attached to an element; it lives in the element's Behaviors collection, so bindings on it see the element's DataContext.</summary>
    public abstract class Behavior : Freezable
    {
        /// <summary>
        /// EventToCommand.OnAttached reads EventName once, when attached. With no EventName set,
        /// Type.GetEvent throws on a null name. DevExpress EventToCommand instead listens to Loaded
        /// when no event is named.
        /// </summary>
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            if (ReferenceEquals(AssociatedObject, associatedObject))
                return;
            Detach();
            AssociatedObject = associatedObject;
            OnAttached();
        }

        internal void Detach()
        {
            if (AssociatedObject == null)
                return;
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject owner;

        public BehaviorCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (Behavior behavior in e.OldItems)
                        behavior.Detach();
                if (owner != null && e.NewItems != null)
                    foreach (Behavior behavior in e.NewItems)
                        behavior.Attach(owner);
            };
        }

        internal void Attach(DependencyObject target)
        {
            owner = target;
            foreach (Behavior behavior in this)
                behavior.Attach(target);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyPropertyKey BehaviorsPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static readonly DependencyProperty BehaviorsProperty = BehaviorsPropertyKey.DependencyProperty;

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsPropertyKey, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    using DevExpress.Mvvm.UI.Interactivity;

    /// <summary>
    /// A view service: attached to an element, it registers itself with the view model that is the
    /// element's DataContext (when that view model holds services), and moves along when the DataContext changes.
    /// </summary>
    public abstract class ServiceBase : Behavior
    {
        private ISupportServices registeredWith;

        protected FrameworkElement AssociatedElement { get { return AssociatedObject as FrameworkElement; } }

        protected override void OnAttached()
        {
            if (AssociatedElement != null)
            {
                AssociatedElement.DataContextChanged += OnDataContextChanged;
                Register(AssociatedElement.DataContext);
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedElement != null)
                AssociatedElement.DataContextChanged -= OnDataContextChanged;
            Register(null);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Register(e.NewValue);
        }

        private void Register(object dataContext)
        {
            registeredWith?.ServiceContainer.UnregisterService(this);
            registeredWith = dataContext as ISupportServices;
            registeredWith?.ServiceContainer.RegisterService(this);
        }

        /// <summary>The window that owns what the service shows: the one holding the element, else the active one.</summary>
        protected Window GetOwnerWindow()
        {
            Window owner = AssociatedObject == null ? null : Window.GetWindow(AssociatedObject);
            if (owner == null && Application.Current != null)
                foreach (Window window in Application.Current.Windows)
                    if (window.IsActive)
                        owner = window;
            return owner;
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    /// <summary>Visual-tree walks, as DevExpress.Xpf.Core.Native.LayoutTreeHelper.</summary>
    public static class LayoutTreeHelper
    {
        public static System.Collections.Generic.IEnumerable<DependencyObject> GetVisualParents(DependencyObject child, DependencyObject stopAt = null)
        {
            return DevExpress.Xpf.Core.Native.LayoutTreeHelper.GetVisualParents(child, stopAt);
        }

        public static System.Collections.Generic.IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            return DevExpress.Xpf.Core.Native.LayoutTreeHelper.GetVisualChildren(parent);
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    using System.Reflection;
    using System.Windows.Input;
    using DevExpress.Mvvm.UI.Interactivity;

    /// <summary>Runs a command when the element raises the named event, optionally passing the event arguments.</summary>
    public class EventToCommand : Behavior
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(EventToCommand), new PropertyMetadata(null));

        private Delegate handler;
        private EventInfo eventInfo;

        public string EventName { get; set; }

        public bool PassEventArgsToCommand { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void OnAttached()
        {
            eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            if (eventInfo == null)
                return;
            var invoke = GetType().GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, invoke);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (eventInfo != null && handler != null)
                eventInfo.RemoveEventHandler(AssociatedObject, handler);
            handler = null;
        }

        // The arguments are taken as object, so that events whose arguments are not EventArgs (EventHandler<string>) bind too.
        private void OnEvent(object sender, object e)
        {
            // DevExpress can convert the event arguments first through an EventArgsConverter. This
            // stub has no converter, so with PassEventArgsToCommand the command receives the raw
            // event arguments.
            object parameter = PassEventArgsToCommand ? e : CommandParameter;
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
