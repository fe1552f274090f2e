using System.Collections;
using System.Collections.Generic;
using Misc.Singletons;
using UnityEngine;

namespace Misc
{
    /// <summary>
    /// Delivers named notifications: each observer's method named like the key is called through
    /// SendMessage with the Notification.
    /// </summary>
    public class NotificationCenter : PersistentSingleton<NotificationCenter>
    {
        private readonly Dictionary<string, List<Component>> _observers = new Dictionary<string, List<Component>>();

        public void AddObserver(Component observer, string name)
        {
            List<Component> observers;
            if (!_observers.TryGetValue(name, out observers))
            {
                observers = new List<Component>();
                _observers[name] = observers;
            }

            // Observers added again on every OnEnable are kept once.
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void PostNotification(Component sender, string name, Hashtable data = null)
        {
            List<Component> observers;
            if (!_observers.TryGetValue(name, out observers))
            {
                return;
            }

            // Destroyed observers are dropped; the copy lets a handler add observers meanwhile.
            observers.RemoveAll(x => x == null);
            var notification = new Notification(sender, name, data);
            foreach (var observer in observers.ToArray())
            {
                observer.SendMessage(name, notification);
            }
        }

        public class Notification
        {
            public Component sender;
            public string name;
            public Hashtable data;

            public Notification(Component aSender, string aName, Hashtable aData)
            {
                sender = aSender;
                name = aName;
                data = aData;
            }
        }
    }
}
