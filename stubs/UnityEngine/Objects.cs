// Stand-in for the Unity engine: objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity overloads == so a destroyed object equals null; this stub does not.
    /// </summary>
    public class Object
    {
        string objectName;
        bool destroyed;

        // Frees the object at once. A destroyed texture no longer counts in Player.LiveTextures.
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyed)
            {
                return;
            }
            // Marked at once, where Unity destroys the object after the current frame's Update
            // loop.
            obj.destroyed = true;
            if (obj is Texture2D)
            {
                Player.LiveTextures--;
            }
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }
    }

    public sealed class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, where Unity throws.
            return Player.objects.FindAll(o => o.tag == tag).ToArray();
        }

        Component AddComponent(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (RequireComponent require in t.GetCustomAttributes(typeof(RequireComponent), false))
                {
                    if (!components.Exists(c => require.requiredType.IsInstanceOfType(c)))
                    {
                        AddComponent(require.requiredType);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Player.behaviours.Add(behaviour);
            }
            Player.Call(component, "Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Kept in Player's shared list, so unlike Unity the coroutine does not stop when this
            // behaviour is disabled or destroyed.
            return Player.StartCoroutine(routine);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }

        public Type requiredType { get; }
    }

    public class Renderer : Component
    {
        Material shownMaterial;

        public Material material
        {
            get { return shownMaterial ??= new Material(); }
            set { shownMaterial = value; }
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Camera : Behaviour
    {
        internal static Camera mainCamera;

        public static Camera main
        {
            get
            {
                // Unity returns null when no camera is tagged MainCamera; this stub makes one.
                if (mainCamera == null)
                {
                    GameObject go = new GameObject("Main Camera");
                    go.tag = "MainCamera";
                    mainCamera = go.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }

        public float orthographicSize { get; set; } = 5;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }
}
