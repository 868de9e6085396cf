// Stand-in for DevExpress.Mvvm (not served): Messenger, written from the project's calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DevExpress.Mvvm
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, Action<TMessage> action);
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);
        void Send<TMessage>(TMessage message);
        void Send<TMessage>(TMessage message, object token);
        void Unregister<TMessage>(object recipient, Action<TMessage> action);
        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
    }

    /// <summary>
    /// Delivers a message of type TMessage to the actions registered for exactly that type.
    /// A send with a token reaches the registrations made with an equal token; a send without
    /// one reaches only the registrations made without a token. Recipients are held weakly when
    /// the action is one of their own methods, so a forgotten recipient can still be collected.
    /// </summary>
    public class Messenger : IMessenger
    {
        private static IMessenger defaultMessenger;
        private readonly object sync = new object();
        private readonly List<Registration> registrations = new List<Registration>();

        public static IMessenger Default
        {
            get { return defaultMessenger ?? (defaultMessenger = new Messenger()); }
            set { defaultMessenger = value; }
        }

        private sealed class Registration
        {
            public Type MessageType;
            public object Token;
            public WeakReference Recipient;
            public MethodInfo Method;          // the action as a method of the recipient (held weakly)
            public Delegate Action;            // any other action (a lambda, another object's method)

            public bool Matches(object recipient, Delegate action)
            {
                if (!ReferenceEquals(Recipient.Target, recipient))
                    return false;
                if (action == null)
                    return true;
                return Action != null ? Action.Equals(action) : Method == action.Method && ReferenceEquals(action.Target, recipient);
            }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            Register(recipient, null, action);
        }

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            if (recipient == null || action == null)
                return;
            var registration = new Registration { MessageType = typeof(TMessage), Token = token, Recipient = new WeakReference(recipient) };
            if (ReferenceEquals(action.Target, recipient))
                registration.Method = action.Method;
            else
                registration.Action = action;
            lock (sync)
                registrations.Add(registration);
        }

        public void Send<TMessage>(TMessage message)
        {
            Send(message, null);
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            var targets = new List<KeyValuePair<Registration, object>>();
            lock (sync)
            {
                registrations.RemoveAll(r => !r.Recipient.IsAlive);
                foreach (var r in registrations)
                {
                    if (r.MessageType != typeof(TMessage) || !Equals(r.Token, token))
                        continue;
                    object recipient = r.Recipient.Target;
                    if (recipient != null)
                        targets.Add(new KeyValuePair<Registration, object>(r, recipient));
                }
            }
            foreach (var target in targets)
            {
                Registration r = target.Key;
                lock (sync)
                {
                    if (!registrations.Contains(r))
                        continue;  // unregistered by an earlier handler of this send
                }
                if (r.Action != null)
                    ((Action<TMessage>)r.Action)(message);
                else
                    ((Action<TMessage>)Delegate.CreateDelegate(typeof(Action<TMessage>), target.Value, r.Method))(message);
            }
        }

        public void Unregister<TMessage>(object recipient, Action<TMessage> action)
        {
            Unregister(recipient, null, action);
        }

        public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (sync)
                registrations.RemoveAll(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token) && r.Matches(recipient, action));
        }
    }
}
