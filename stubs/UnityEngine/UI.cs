// A stand-in for the Unity engine's UI and events: the widgets hold their state, and the host
// presses a Button as a player's tap would.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        // A tap: an interactable button calls its listeners.
        public void Press()
        {
            if (interactable)
                onClick.Invoke();
        }

        internal override Component CopyTo(GameObject owner)
        {
            Button copy = (Button)base.CopyTo(owner);
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
