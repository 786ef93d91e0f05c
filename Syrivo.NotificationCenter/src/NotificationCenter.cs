/*
 * Delivers named notifications to callbacks through one shared, lazily created center. Callers
 * register Action<Notification> handlers under a name. Posting copies that name's list under the
 * lock, then runs the handlers one after another, each on a thread-pool task. A handler's
 * exception is written to trace output, and the later handlers still run.
 */
namespace Syrivo.NotificationCenter
{
    public class Notification(string name, object owner, System.Collections.Generic.Dictionary<string, object?>? userInfo = null)
    {
        public string Name
        {
            get;
        } = name;
        public object Owner
        {
            get;
        } = owner;
        public System.Collections.Generic.Dictionary<string, object?>? UserInfo
        {
            get;
        } = userInfo;
    }


    public class NotificationCenter
    {
        /*
           NotificationCenter is similar to NSNotificationCenter
        */

        private static NotificationCenter? instance;
        private static readonly object locker = new();

        public static NotificationCenter DefaultCenter
        {
            get
            {
                lock (locker)
                {
                    // The lock ensures that only one instance is created, even when the first
                    // accesses happen concurrently.
                    instance = instance ?? new NotificationCenter();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Keeps each name's handlers in the order they were added; a handler added twice appears
        /// twice.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Action<Notification>?>> handlers = [];


        NotificationCenter()
        {
        }

        public void AddObserver(string notificationName, System.Action<Notification>? handler)
        {
            // Observers are added, removed and copied for a post under one lock, as callbacks run
            // on pool threads.
            lock (handlers)
            {
                if (!handlers.ContainsKey(notificationName))
                {
                    // An empty list is created the first time a name is observed.
                    handlers[notificationName] = [];
                }

                handlers[notificationName]!.Add(handler);
            }
        }

        public void RemoveObserver(string notificationName, System.Action<Notification>? handler)
        {
#pragma warning disable CS8602 // Dereference of a possibly null reference.
            lock (handlers)
            {
                if (!handlers.ContainsKey(notificationName))
                {
                    return;
                }

                // List.Remove drops only the first matching entry, so a handler added twice stays
                // registered once after one removal; a name whose list becomes empty remains as a
                // key.
                handlers[notificationName].Remove(handler);
            }
#pragma warning restore CS8602 // Dereference of a possibly null reference.
        }

        /// <summary>
        /// Control returns to the caller at the first await, so posting does not wait for the
        /// handlers; a name with no key does nothing.
        /// </summary>
        public async void PostNotification(string notificationName, object owner, System.Collections.Generic.Dictionary<string, object>? userInfo = null)
        {
            System.Collections.Generic.List<System.Action<Notification>?>? handlersToNotifyAsync = null;
            lock (handlers)
            {
                if (handlers.ContainsKey(notificationName))
                {
#pragma warning disable CS8602 // Dereference of a possibly null reference.
                    // The copy lets handlers add or remove observers during delivery without
                    // changing this loop, and keeps the lock from being held while they run.
                    handlersToNotifyAsync = new(handlers[notificationName]);
#pragma warning restore CS8602 // Dereference of a possibly null reference.
                }
            }

            if (handlersToNotifyAsync != null)
            {
                // One Notification instance is shared by every handler of this post.
                Notification notification = new(notificationName, owner, userInfo);
                foreach (System.Action<Notification>? handler in handlersToNotifyAsync)
                {
                    try
                    {
                        await System.Threading.Tasks.Task.Run(() => handler!(notification));
                    }
                    catch (System.Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine(exception);
                    }
                }
            }
        }
    }
}
