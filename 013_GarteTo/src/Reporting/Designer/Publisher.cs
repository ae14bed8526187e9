/*
 * Keeps attached listeners in the order of Attach; NotifyListeners does nothing here unless a
 * subclass overrides it.
 */
using System.Collections.Generic;

namespace GarteTo.Reporting.Designer
{
    public class Publisher
    {
        protected List<IListener> listeners;
        public Publisher()
        {
            listeners = new List<IListener>();
        }
        public void Attach(IListener listener)
        {
            listeners.Add(listener);
        }
        public virtual void NotifyListeners()
        {
        }
    }
}
