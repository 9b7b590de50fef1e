using System.Collections.Concurrent;
using System.Reflection;
using BrivoDor.Messages;
using BrivoDor.Model;
using Caliburn.Micro;

namespace BrivoDor.Tests
{
    /// <summary>
    /// Records the screens that view models ask the shell for, on an event aggregator and a device
    /// manager of its own.
    /// </summary>
    internal class Navigation : IHandle<ViewMessage>
    {
        private readonly BlockingCollection<ViewMessage> messages = new BlockingCollection<ViewMessage>();

        public Navigation()
        {
            Events.Subscribe(this);
            Devices = new DeviceManager(Events, null, null);
        }

        public EventAggregator Events { get; } = new EventAggregator();

        public DeviceManager Devices { get; }

        public void Handle(ViewMessage message) => messages.Add(message);

        /// <summary>The next screen asked for, or null when none is asked for in time.</summary>
        public ViewMessage Next(int timeout = 30000)
        {
            messages.TryTake(out ViewMessage message, timeout);
            return message;
        }

        /// <summary>Tells a screen that its view has loaded, as the shell does.</summary>
        public static void Load(Screen screen)
        {
            typeof(Screen).GetMethod("ViewLoaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(screen, new object[] { null });
        }
    }
}
