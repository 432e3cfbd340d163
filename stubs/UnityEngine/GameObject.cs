// Stand-in for the Unity engine (not the engine itself): game objects and their components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isPrefab;
        internal bool keptOnLoad;
        private string objectName;

        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objectName = name;
            isPrefab = Engine.buildingPrefabs;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public override string name { get { return objectName; } set { objectName = value; } }

        internal bool InScene { get { return !destroyed && !transform.root.gameObject.isPrefab; } }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// Awake runs at once for an object in the scene (while a scene loads, once it is all
        /// made); Start waits for the next frame.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = NewComponent(type);
            if (InScene && !Engine.loadingScene) Engine.Awake(component);
            return component;
        }

        internal Component NewComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType == typeof(GUIStyle) && field.GetValue(component) == null)
                    field.SetValue(component, new GUIStyle());
            }
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
                if (component is T && !component.destroyed) return component as T;
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Calls the named method on every script of this object.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // The options are ignored, so a message that no script answers is not reported. Unity
            // logs an error when SendMessageOptions.RequireReceiver is given.
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour) Engine.Call(component, methodName);
        }

        /// <summary>
        /// Any object in the scene can be found, since there is no active state here. Unity's Find
        /// returns only active objects.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.SceneObjects())
                if (gameObject.name == name) return gameObject;
            return null;
        }

        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
