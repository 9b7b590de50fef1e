// Stand-in for Caliburn.Micro 3's event aggregator: IEventAggregator, EventAggregator, IHandle<T> and the UI-thread publish forms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>
    /// A subscriber that handles messages of type <typeparamref name="TMessage"/>.
    /// </summary>
    public interface IHandle<TMessage>
    {
        /// <summary>
        /// Handles a published message.
        /// </summary>
        void Handle(TMessage message);
    }

    /// <summary>
    /// Hands published messages to the subscribers that handle their type.
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Subscribes every <see cref="IHandle{TMessage}"/> that <paramref name="subscriber"/> implements.
        /// </summary>
        void Subscribe(object subscriber);

        /// <summary>
        /// Publishes <paramref name="message"/>; <paramref name="marshal"/> runs the delivery (e.g. on the UI thread).
        /// </summary>
        void Publish(object message, Action<Action> marshal);
    }

    /// <summary>
    /// The event aggregator the program shares between its subscribers and publishers.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> subscribers = new List<object>();

        /// <summary>
        /// Subscribes every <see cref="IHandle{TMessage}"/> that <paramref name="subscriber"/> implements (once).
        /// </summary>
        public virtual void Subscribe(object subscriber)
        {
            lock (subscribers)
            {
                if (!subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                }
            }
        }

        /// <summary>
        /// Calls Handle on each subscriber whose IHandle&lt;T&gt; takes the message's type, inside <paramref name="marshal"/>.
        /// </summary>
        public virtual void Publish(object message, Action<Action> marshal)
        {
            object[] toNotify;
            lock (subscribers)
            {
                toNotify = subscribers.ToArray();
            }

            marshal(() =>
            {
                Type messageType = message.GetType();
                foreach (object subscriber in toNotify)
                {
                    foreach (Type handler in subscriber.GetType().GetInterfaces()
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)
                            && i.GetGenericArguments()[0].IsAssignableFrom(messageType)))
                    {
                        try
                        {
                            handler.GetMethod("Handle").Invoke(subscriber, new[] { message });
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// The UI-thread publish forms.
    /// </summary>
    public static class EventAggregatorExtensions
    {
        /// <summary>
        /// Publishes on the UI thread and waits until the subscribers have handled the message (on the caller's
        /// thread when no UI thread is set).
        /// </summary>
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }

        /// <summary>
        /// Queues the publication on the UI thread; the task ends when the subscribers have handled the message
        /// (published now on the caller's thread when no UI thread is set).
        /// </summary>
        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            Task task = null;
            eventAggregator.Publish(message, action => task = Execute.OnUIThreadAsync(action));
            return task;
        }
    }
}
