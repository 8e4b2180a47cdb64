// A stand-in for the Unity engine's Resources: the host registers the assets by path instead of
// a Resources folder.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        // A registered prefab leaves the scene; Instantiate puts copies of it into the scene.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject prefab)
                prefab.transform.Attach(null, false);
            assets.Add(new KeyValuePair<string, Object>(path, asset));
        }

        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => Load<Object>(path);

        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> asset in assets)
                if (asset.Key == path && asset.Value is T found)
                    return found;
            return null;
        }

        // Everything at the path itself and under it as a folder.
        public static Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, Object> asset in assets)
                if ((asset.Key == path || asset.Key.StartsWith(path + "/")) && systemTypeInstance.IsInstanceOfType(asset.Value))
                    found.Add(asset.Value);
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object => System.Array.ConvertAll(LoadAll(path, typeof(T)), asset => (T)asset);
    }
}
