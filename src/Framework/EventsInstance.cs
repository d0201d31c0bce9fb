using Zalvazo.ProfileEvents;

namespace Framework
{
    /// <summary>
    /// The program-wide events that controls register with.
    /// </summary>
    public class EventsInstance
    {
        private static readonly EventsInstance s_events = new EventsInstance();

        public static EventsInstance Events
        {
            get { return s_events; }
        }

        public LanguageChangedEvent LanguageChanged { get; private set; } = new LanguageChangedEvent();
    }
}
