/*
 * Sends named application events to other processes through a registered window message, and
 * reacts to ones it is handed. GlobalEvents maps event names to ids in a shared ListDictionary
 * that only the broadcaster's private constructor fills, so GetEventId returns invalidId for every
 * name until GetInstance has run once. NotifyListeners posts the event id as lParam and a sender
 * id as wParam. DispatchEvent skips calls carrying this process's id and acts only on entitlement
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Cyrofen.Utilities;
using MS.WindowsAPICodePack.Internal;

namespace Connect
{
    public static class GlobalEvents
    {
        public enum Id
        {
            /// <summary>
            /// Zero doubles as the "name not found" result; the later ids are 1 and 2, which travel
            /// as the message's lParam.
            /// </summary>
            invalidId = 0,
            EntitlementStateChangeId,
            STIDeviceEvent,
        };
        public static string EntitlementStateChange = "GlobalEvents::EntitlementStateChange";
        public static string STIDeviceEvent = "GlobalEvents::STIDeviceEvent";

        public static ListDictionary eventNameToIdMap = new ListDictionary();

        public static GlobalEvents.Id GetEventId(string eventName)
        {
            if (eventNameToIdMap.Contains(eventName))
            {
                return (GlobalEvents.Id)eventNameToIdMap[eventName];
            }
            else return GlobalEvents.Id.invalidId;
        }

        /// <summary>
        /// Linear scan of the map; returns null when no name maps to the id.
        /// </summary>
        public static string GetEventName(GlobalEvents.Id eventId)
        {
            foreach (DictionaryEntry entry in eventNameToIdMap)
            {
                if ((GlobalEvents.Id)entry.Value == eventId)
                {
                    return (string)entry.Key;
                }
            }
            return null;
        }
    }

    public class GlobalEventBroadcaster
    {
        public static GlobalEventBroadcaster GetInstance()
        {
            if (globalEventBroadcaster == null)
            {
                globalEventBroadcaster = new GlobalEventBroadcaster();
            }

            return globalEventBroadcaster;
        }

        private GlobalEventBroadcaster()
        {
            // generate the unique id on apps initialization
            string hashString = GenerateWindowMessageSeed();
            // RegisterWindowMessage gives the same id for the same string in every process, so
            // processes with the same product directory share one message id.
            m_InterProcessMessageId = CoreNativeMethods.RegisterWindowMessage(hashString);
            m_clientId = (IntPtr)(long)CoreNativeMethods.GetCurrentProcessId();

            // make sure our global events map contains events
            GlobalEvents.eventNameToIdMap.Add(GlobalEvents.EntitlementStateChange, GlobalEvents.Id.EntitlementStateChangeId);
            GlobalEvents.eventNameToIdMap.Add(GlobalEvents.STIDeviceEvent, GlobalEvents.Id.STIDeviceEvent);
        }

        ~GlobalEventBroadcaster()
        {
        }

        public string GenerateWindowMessageSeed()
        {
            return AppBoxInfo.GetInstance().AppUserProductDir;
        }

        public uint GetWindowMessageId()
        {
            return m_InterProcessMessageId;
        }

        public void NotifyListeners(string eventName, bool notifyItself = true)
        {
            GlobalEvents.Id eventId = GlobalEvents.GetEventId(eventName);

            if (eventId != GlobalEvents.Id.invalidId)
            {
                // A zero sender id matches no process in DispatchEvent, so the sender handles its
                // own event too. With notifyItself false, process 4120 posts wParam 4120, which
                // its own DispatchEvent drops.
                IntPtr clientId = notifyItself ? IntPtr.Zero : m_clientId;

                // 0xFFFF is HWND_BROADCAST, posting to all top-level windows.
                CoreNativeMethods.PostMessage(
                    (IntPtr)0xFFFF,
                    (WindowMessage)this.m_InterProcessMessageId,
                    clientId,
                    (IntPtr)(int)eventId);
            }
        }
        
        public void DispatchEvent(IntPtr clientId, GlobalEvents.Id eventId)
        {
            if (clientId != m_clientId)
            {
                switch (eventId)
                {
                    // Refreshes the subscription state first, so the IsSignedIn change
                    // notification reports the new value.
                    case GlobalEvents.Id.EntitlementStateChangeId:
                        {
                            BaseServices.Subscription.UpdateIpmState();
                            BaseServices.Subscription.NotifyPropertyChanged("IsSignedIn");
                        }
                        break;

                    // STIDeviceEvent and any other id are ignored here.
                    default:
                        break;
                }
            }
        }

        private uint m_InterProcessMessageId;
        private IntPtr m_clientId;
        private static GlobalEventBroadcaster globalEventBroadcaster = null;
    }
}
