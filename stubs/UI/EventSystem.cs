// Stand-in for Unity's UI event system (UnityEngine.EventSystems), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; subclasses may override Awake.</summary>
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>The first enabled EventSystem is current; it holds the selected object.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting { get; private set; }

        /// <summary>Calls ISelectHandler.OnSelect on the enabled components of the newly selected object.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == this.selected) return;
            alreadySelecting = true;
            try
            {
                this.selected = selected;
                if (selected == null) return;
                var data = new BaseEventData(this);
                foreach (var handler in selected.GetComponents<ISelectHandler>())
                    if (!(handler is Behaviour b) || b.isActiveAndEnabled) handler.OnSelect(data);
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        void OnEnable() => systems.Add(this);
        void OnDisable() => systems.Remove(this);

        internal static void Reset() => systems.Clear();
    }
}
