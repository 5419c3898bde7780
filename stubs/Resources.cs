// Stand-in for Unity's Resources and TextAsset: text assets are read from the "Resources" folder next
// to the binaries (path without extension); art and sound do not exist here, so sprites, textures,
// materials, clips, animator controllers and prefabs load as blank placeholders named after the path
// (Unity cannot run here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            content = text;
        }

        public string text { get { return content; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>A TextAsset from the file of that name (any extension), null when missing; a blank placeholder for art and sound types.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
                return LoadText(path) as T;
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip) && typeof(T) != typeof(Texture2D)
                && typeof(T) != typeof(Material) && typeof(T) != typeof(RuntimeAnimatorController) && typeof(T) != typeof(GameObject))
                return null;
            string key = typeof(T).Name + ":" + path;
            if (!cache.TryGetValue(key, out Object asset))
            {
                string name = LastSegment(path);
                asset = typeof(T) == typeof(GameObject) ? Assets.PlaceholderPrefab(name) : Assets.Blank(typeof(T), name);
                cache[key] = asset;
            }
            return (T)asset;
        }

        /// <summary>Every text file under the folder and its subfolders; no other asset type exists here.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        }

        /// <summary>The non-generic form; MoonSharp's Unity script loader calls it through reflection.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            string folder = Path.Combine(Root, path.Trim('/'));
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                    found.Add(ReadText(file));
            }
            return found.ToArray();
        }

        /// <summary>Every GameObject or component of that type, live (inactive included) or in a prefab template.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            var roots = new List<GameObject>(Runtime.roots);
            roots.AddRange(Runtime.templates);
            foreach (GameObject root in roots)
            {
                foreach (GameObject go in Runtime.Walk(root, true))
                {
                    if (type.IsInstanceOfType(go))
                        found.Add(go);
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                            found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);
        }

        /// <summary>Nothing to unload: an operation that is already done.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        private static string LastSegment(string path)
        {
            string trimmed = path.TrimEnd('/');
            int slash = trimmed.LastIndexOf('/');
            return slash >= 0 ? trimmed.Substring(slash + 1) : trimmed;
        }

        private static TextAsset LoadText(string path)
        {
            string trimmed = path.Trim('/');
            int slash = trimmed.LastIndexOf('/');
            string folder = slash >= 0 ? Path.Combine(Root, trimmed.Substring(0, slash)) : Root;
            string name = trimmed.Substring(slash + 1);
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
                if (Path.GetFileNameWithoutExtension(file) == name)
                    return ReadText(file);
            return null;
        }

        private static TextAsset ReadText(string file)
        {
            string key = "TextAsset:" + Path.GetFullPath(file);
            if (!cache.TryGetValue(key, out Object asset))
            {
                asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
                cache[key] = asset;
            }
            return (TextAsset)asset;
        }
    }

    /// <summary>Blank assets: what Resources gives for missing art and what reference filling puts in asset fields.</summary>
    internal static class Assets
    {
        internal static Sprite BlankSprite(string name)
        {
            var texture = new Texture2D(100, 100) { name = name };
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A blank asset of that type, or null for a type that has no blank form.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Sprite))
                return BlankSprite(name);
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(100, 100) { name = name };
            if (type == typeof(Material))
                return new Material(name);
            if (type == typeof(AudioClip))
                return new AudioClip(name, 1f);
            if (type == typeof(AnimationClip))
                return new AnimationClip(name, 1f);
            if (type == typeof(AnimatorOverrideController))
                return new AnimatorOverrideController(name, new[] { new AnimationClip(name, 1f) });
            if (type == typeof(RuntimeAnimatorController))
                return new RuntimeAnimatorController(name, new[] { new AnimationClip(name, 1f) });
            if (type == typeof(TextAsset))
                return new TextAsset(name, "");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var instance = (ScriptableObject)Activator.CreateInstance(type, true);
                instance.name = name;
                return instance;
            }
            return null;
        }

        /// <summary>A prefab template holding a SpriteRenderer with a blank sprite.</summary>
        internal static GameObject PlaceholderPrefab(string name)
        {
            var prefab = new GameObject(name);
            Runtime.roots.Remove(prefab);
            prefab.isTemplate = true;
            Runtime.templates.Add(prefab);
            prefab.AddComponent<SpriteRenderer>().sprite = BlankSprite(name);
            return prefab;
        }
    }
}
