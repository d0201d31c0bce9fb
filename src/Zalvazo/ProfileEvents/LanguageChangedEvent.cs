using System;
using System.Collections.Generic;
using Zalvazo.CustomArgs;

namespace Zalvazo.ProfileEvents
{
    /// <summary>
    /// Raised after the user picks another language, so that every control can read its texts
    /// again.
    /// </summary>
    public class LanguageChangedEvent
    {
        private readonly List<Action<NoArgs>> m_handlers = new List<Action<NoArgs>>();

        public void Register(Action<NoArgs> handler)
        {
            lock (m_handlers)
            {
                m_handlers.Add(handler);
            }
        }

        /// <summary>
        /// Calls every registered handler in the order of registration.
        /// </summary>
        public void Broadcast(NoArgs args)
        {
            Action<NoArgs>[] handlers;
            lock (m_handlers)
            {
                handlers = m_handlers.ToArray();
            }
            foreach (Action<NoArgs> handler in handlers)
            {
                handler(args);
            }
        }
    }
}
