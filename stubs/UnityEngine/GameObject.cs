// Stand-in for the Unity engine: a GameObject holds its components and its Transform, and is part
// of the one scene that Frames runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject gameObject { get { return this; } }

        //Adds the components of those types; a RectTransform among them becomes its transform, as UI objects have
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Frames.roots.Add(transform);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    Attach((Component)Activator.CreateInstance(type));
                }
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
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
            return default(T);
        }

        //Finds an active object by name; objects under an inactive parent are not found
        public static GameObject Find(string name)
        {
            foreach (Transform root in Frames.roots.ToArray())
            {
                GameObject found = Find(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(Transform transform, string name)
        {
            if (!transform.gameObject.activeSelf)
            {
                return null;
            }
            if (transform.gameObject.name == name)
            {
                return transform.gameObject;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject found = Find(transform.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Frames.Add(behaviour);
            }
            return component;
        }

        //The copy that Instantiate makes: components copied field by field, children copied in order
        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name, transform.GetType());
            copy.activeSelf = activeSelf;
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                {
                    copy.Attach(component.Copy());
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Copy().transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        //Marks this object, its components and its children as destroyed
        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.MarkDestroyed();
            }
        }
    }
}
