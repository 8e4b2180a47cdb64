// A stand-in for the Unity engine: objects, components and the scene hierarchy, with only the
// members that the game's scripts and the example call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, (Transform)null);

        /// <summary>
        /// Only a GameObject can be copied here, and any other Object fails the cast; Unity also
        /// clones a component by cloning its object.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject copy = Copy((GameObject)(Object)original, parent);
            copy.name = original.name + "(Clone)";
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = (GameObject)(Object)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
                copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Takes effect at once and leaves held references usable; Unity destroys at the end of the
        /// frame and then makes references compare equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.transform.Attach(null, false);
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            transform.Attach(null);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform t = transform;
                while (t.parent != null && t.gameObject.active)
                    t = t.parent;
                return t.gameObject.active && Engine.Roots.Contains(t);
            }
        }

        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Matches the plain name only; Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.name == name)
                    return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.tag == tag)
                    return go;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default;
        }

        /// <summary>
        /// Awake waits for the next Engine.Frame here; Unity calls it during AddComponent on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour script)
                    Engine.Call(script, methodName);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.BroadcastMessage(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Only the parent's position is added; unlike Unity, the parent's rotation and scale are
        /// ignored.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        // Moves this transform under newParent, or to the scene's roots when it is null and
        // toScene is true; a prefab or a destroyed object is in neither.
        internal void Attach(Transform newParent, bool toScene = true)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.Roots.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (toScene)
                Engine.Roots.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

        public int GetSiblingIndex() => parentTransform == null ? Engine.Roots.IndexOf(this) : parentTransform.children.IndexOf(this);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation.eulerAngles = rotation.eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}
