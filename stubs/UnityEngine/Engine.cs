// A stand-in for the Unity engine's player loop, driven by the host: one call of Frame is one
// frame, and Contact reports that two objects touched.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly Dictionary<(System.Type, string, int), MethodInfo> methods = new Dictionary<(System.Type, string, int), MethodInfo>();

        // Empties the scene and the assets, for a new start in the same process.
        public static void Reset()
        {
            Roots.Clear();
            Resources.Clear();
            Time.timeScale = 1;
        }

        // The active objects of the scene, parents before their children.
        public static List<GameObject> Objects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (Transform root in Roots.ToArray())
                Collect(root, found);
            return found;
        }

        static void Collect(Transform t, List<GameObject> found)
        {
            if (!t.gameObject.activeSelf)
                return;
            found.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
                Collect(child, found);
        }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                foreach (Component component in go.components)
                    if (component is MonoBehaviour script)
                        found.Add(script);
            return found;
        }

        static bool Live(MonoBehaviour script) => script.gameObject.components.Contains(script) && script.gameObject.activeInHierarchy;

        // Awake once for each script that is new in the scene, Start once before its first
        // Update, a physics step for the dynamic bodies, then Update, at 60 frames a second.
        public static void Frame()
        {
            Time.deltaTime = Time.timeScale / 60f;
            foreach (MonoBehaviour script in Scripts(Objects()))
                if (!script.awoken && Live(script))
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
            foreach (MonoBehaviour script in Scripts(Objects()))
                if (!script.started && Live(script))
                {
                    script.started = true;
                    Call(script, "Start");
                }
            foreach (GameObject go in Objects())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && body.bodyType == RigidbodyType2D.Dynamic)
                    body.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour script in Scripts(Objects()))
                if (script.started && Live(script))
                    Call(script, "Update");
        }

        // Two objects with colliders touch: the scripts of both hear of it, as a trigger when
        // either collider is one, else as a collision.
        public static void Contact(GameObject first, GameObject second)
        {
            Collider2D firstCollider = first.GetComponent<Collider2D>();
            Collider2D secondCollider = second.GetComponent<Collider2D>();
            if (firstCollider == null || secondCollider == null)
                return;
            bool trigger = firstCollider.isTrigger || secondCollider.isTrigger;
            List<MonoBehaviour> firstScripts = Scripts(new[] { first });
            List<MonoBehaviour> secondScripts = Scripts(new[] { second });
            foreach (MonoBehaviour script in firstScripts)
                Call(script, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? secondCollider : (object)new Collision2D(second));
            foreach (MonoBehaviour script in secondScripts)
                Call(script, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? firstCollider : (object)new Collision2D(first));
        }

        // Calls a script's method by name, private ones included, if it has one; an exception in
        // it is passed on as it was thrown.
        internal static void Call(MonoBehaviour script, string name, params object[] args)
        {
            var key = (script.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (System.Type type = script.GetType(); type != null && method == null; type = type.BaseType)
                    foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length == args.Length)
                            method = candidate;
                methods[key] = method;
            }
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
