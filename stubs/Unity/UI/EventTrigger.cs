// Stand-in for UnityEngine.EventSystems.EventTrigger: prefab-wired drag entries that Host.Drag feeds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { BeginDrag = 13, EndDrag = 14 }

    /// <summary>Each entry's callback runs when its event reaches this object.</summary>
    public class EventTrigger : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            /// <summary>
            /// Unity's callback takes the BaseEventData; this parameterless one gets no event data,
            /// and only BeginDrag and EndDrag ever reach it.
            /// </summary>
            public UnityEvent callback = new UnityEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag);

        public void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag);

        void Execute(EventTriggerType id)
        {
            foreach (var entry in triggers)
                if (entry.eventID == id)
                    entry.callback.Invoke();
        }
    }
}
