// Stand-in for the engine's EventSystems: pointer handlers, event data, ExecuteEvents and the
// pointer state the host moves (hover and click on a GameObject instead of a screen raycast).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        // The object the pointer is over (may be a child of the handler's object).
        public GameObject pointerEnter;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler =>
            (h, d) => h.OnPointerEnter((PointerEventData)d);

        public static EventFunction<IPointerExitHandler> pointerExitHandler =>
            (h, d) => h.OnPointerExit((PointerEventData)d);

        public static EventFunction<IPointerClickHandler> pointerClickHandler =>
            (h, d) => h.OnPointerClick((PointerEventData)d);

        // Calls the handler on every component of target that implements T and is active and
        // enabled; true when at least one handled it.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            bool handled = false;
            if (target == null)
            {
                return false;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour b) || b.isActiveAndEnabled))
                {
                    functor(handler, eventData);
                    handled = true;
                }
            }
            return handled;
        }

        // Sends to the first object from root upwards that handles T; returns it or null.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, functor))
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();

        // Objects under the pointer now: the hovered one and its parents.
        private static List<GameObject> hoveredChain = new List<GameObject>();

        // Host side: the pointer moves over target (null: over nothing). As in the engine, objects
        // the pointer leaves get exit, newly entered ones (target and its parents) get enter.
        internal static void Hover(GameObject target)
        {
            if (!Reachable(target))
            {
                target = null;
            }
            var newChain = new List<GameObject>();
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                newChain.Add(t.gameObject);
            }
            var exitData = new PointerEventData(current) { pointerEnter = hoveredChain.Count > 0 ? hoveredChain[0] : null };
            foreach (GameObject go in hoveredChain)
            {
                if (go != null && !newChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, exitData, ExecuteEvents.pointerExitHandler);
                }
            }
            var enterData = new PointerEventData(current) { pointerEnter = target };
            List<GameObject> oldChain = hoveredChain;
            hoveredChain = newChain;
            foreach (GameObject go in newChain)
            {
                if (!oldChain.Contains(go))
                {
                    ExecuteEvents.Execute(go, enterData, ExecuteEvents.pointerEnterHandler);
                }
            }
        }

        // Host side: a click on target goes to the first click handler from it upwards; false when
        // the pointer cannot reach target or nothing handled it.
        internal static bool Click(GameObject target)
        {
            if (!Reachable(target))
            {
                return false;
            }
            var data = new PointerEventData(current) { pointerEnter = target };
            return ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler) != null;
        }

        internal static void ResetState()
        {
            hoveredChain = new List<GameObject>();
        }

        // The pointer reaches an active object unless a disabled Canvas or a CanvasGroup that
        // does not block raycasts lies on it or above it.
        private static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (Canvas canvas in t.gameObject.GetComponents<Canvas>())
                {
                    if (!canvas.enabled)
                    {
                        return false;
                    }
                }
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
