// Stand-in for UnityEngine.Object: the base of everything the engine owns. A destroyed object tests
// false and equals null, as in Unity; Instantiate clones a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [SerializeField] string m_Name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return !this;
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            // A Transform passed here is only marked destroyed, whereas Unity refuses to destroy a
            // Transform, logs an error and leaves it alive.
            if (go != null)
                Engine.DestroyGameObject(go);
            else if (component != null && !(component is Transform))
                Engine.DestroyComponent(component);
            else
                obj.destroyed = true;
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            if (go != null)
                return Clone(go, new Dictionary<object, object>());
            Component component = original as Component;
            if (component != null)
            {
                Dictionary<object, object> map = new Dictionary<object, object>();
                Clone(component.gameObject, map);
                return (Object)map[component];
            }
            // Other objects, such as a Material, throw here, whereas Unity's Instantiate copies
            // any Object.
            throw new ArgumentException("Only GameObjects and components can be instantiated here");
        }

        /// <summary>
        /// Copies the hierarchy and every serialized field (public or [SerializeField]); references into
        /// the original point into the copy.
        /// </summary>
        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            List<GameObject> originals = new List<GameObject>();
            Collect(original, originals);
            foreach (GameObject source in originals)
            {
                GameObject copy = new GameObject(source.name, false);
                copy.m_Active = source.m_Active;
                copy.tag = source.tag;
                map[source] = copy;
                map[source.transform] = copy.transform;
                foreach (Component c in source.components)
                {
                    if (c is Transform)
                        continue;
                    Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.m_GameObject = copy;
                    copy.components.Add(clone);
                    map[c] = clone;
                }
            }
            foreach (GameObject source in originals)
            {
                GameObject copy = (GameObject)map[source];
                if (source != original)
                    copy.transform.SetParentInternal(((GameObject)map[source.transform.parent.gameObject]).transform);
                foreach (Component c in source.components)
                    CopyFields(c, (Component)map[c], map);
            }
            GameObject root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            Engine.AddRoot(root);
            if (root.activeInHierarchy)
                Engine.Activate(root);
            return root;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, list);
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public fields marked [NonSerialized] are copied too, whereas Unity's
                    // Instantiate does not copy them.
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            Delegate d = value as Delegate;
            if (d != null && d.Target != null && map.TryGetValue(d.Target, out mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as an instance of a plain serializable class, ends up
            // shared by the original and the copy, whereas Unity gives the copy its own.
            return value;
        }
    }
}
