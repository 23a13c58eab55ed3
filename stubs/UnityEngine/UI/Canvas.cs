// Stand-in for the engine's Canvas and CanvasGroup (state only; nothing is drawn).
namespace UnityEngine
{
    // A disabled Canvas hides its UI, so the pointer reaches nothing beneath it (see EventSystem).
    public class Canvas : Behaviour
    {
    }

    // Alpha and the interaction flags for a UI subtree; Selectable and EventSystem read them.
    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
