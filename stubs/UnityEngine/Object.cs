// Stand-in for the Unity engine (not the engine itself): the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>A destroyed object compares equal to null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// Equals(null) is false here even for a destroyed object, since null fails the type test;
        /// the engine's Equals gives true there, as == does.
        /// </summary>
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            GameObject source = AsGameObject(original);
            return Engine.Clone(source, source.transform.position, source.transform.rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(AsGameObject(original), position, rotation, null);
        }

        private static GameObject AsGameObject(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Component component = original as Component;
            return component != null ? component.gameObject : (GameObject)original;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object target)
        {
            if (target != null) Engine.pendingDestroys.Add(target);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject gameObject = component != null ? component.gameObject : (GameObject)target;
            gameObject.transform.root.gameObject.keptOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject gameObject in Engine.SceneObjects())
            {
                if (type.IsInstanceOfType(gameObject)) found.Add(gameObject);
                foreach (Component component in gameObject.components)
                    if (type.IsInstanceOfType(component)) found.Add(component);
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute { }
}
