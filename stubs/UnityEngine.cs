// Stand-in for the Unity engine (UnityEngine), which can't run here: only the members that the
// scripts in src/ and the example call, doing what the scripts rely on. It renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the object with its children and components; fields that point inside the
        /// original point into the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = original.Copy(map);
            foreach (Component component in map.Values.OfType<Component>())
            {
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(component) is Object value && map.TryGetValue(value, out Object inside))
                    {
                        field.SetValue(component, inside);
                    }
                }
            }
            copy.transform.SetParent(parent);
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.destroyed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>
        /// A UI object (one that names RectTransform) gets a RectTransform as its transform.
        /// </summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Attach(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type componentType in componentTypes.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(componentType);
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Attach((Component)Activator.CreateInstance(componentType));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
            }
            return component;
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)MemberwiseClone();
            map[this] = copy;
            copy.components = new List<Component>();
            foreach (Component component in components)
            {
                map[component] = copy.Attach(component.Copy());
            }
            copy.transform.Clear();
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(map).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>
    /// Enumerating a Transform yields its children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public bool IsChildOf(Transform other)
        {
            return this == other || (parent != null && parent.IsChildOf(other));
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }

        internal void Clear()
        {
            children = new List<Transform>();
            parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x };
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return $"({x:F2}, {y:F2})";
        }
    }

    public struct Rect
    {
        public float width;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Loads a text asset by its name without extension from the Resources folder beside the
        /// program; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }
    }

    /// <summary>
    /// One state, whose time moves only through Play: nothing runs it by itself.
    /// </summary>
    public class Animator : Component
    {
        float normalizedTime;

        public void StartPlayback()
        {
            // Playback mode stops the animator from running by itself; this one never does.
        }

        /// <summary>
        /// Hash 0 is the current state, the only one here.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = normalizedTime };
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public class Camera : Component
    {
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// As on a screen-space overlay canvas: the screen point relative to the rect's centre,
        /// which stands at its anchoredPosition.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(screenPoint.x - rect.anchoredPosition.x, screenPoint.y - rect.anchoredPosition.y);
            return true;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>
    /// The engine's player loop: each frame, Awake once for every behaviour not yet awake, Start
    /// once before its first Update, then Update; an inactive object gets none of them. Destroyed
    /// objects go at the end of the frame.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> awake = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        /// <summary>
        /// Drops the objects of the scene before, as loading a scene does.
        /// </summary>
        public static void NewScene()
        {
            behaviours.Clear();
            destroyed.Clear();
            awake.Clear();
            started.Clear();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in Active().Where(awake.Add))
            {
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Active().Where(started.Add))
            {
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Active().Where(started.Contains))
            {
                Call(behaviour, "Update");
            }
            foreach (GameObject gameObject in destroyed)
            {
                behaviours.RemoveAll(behaviour => behaviour.transform.IsChildOf(gameObject.transform));
                gameObject.transform.SetParent(null);
            }
            destroyed.Clear();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in Active())
            {
                Call(behaviour, "OnApplicationQuit");
            }
        }

        static List<MonoBehaviour> Active()
        {
            return behaviours.Where(behaviour => behaviour.gameObject.activeInHierarchy).ToList();
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
    }
}
