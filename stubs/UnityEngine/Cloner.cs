// Stand-in for Unity's Instantiate, written for this project: clones a GameObject with its
// children and components, copying what Unity would serialize (public and [SerializeField] fields
// of scripts, the whole state of the engine's own components) and pointing references inside the
// clone at the clone's own parts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static T CloneObject<T>(T original, Vector3? pos, Quaternion? rot, Transform parent, Action<GameObject> beforeAwake = null) where T : Object
        {
            if (original is GameObject go) return (T)(Object)CloneTree(go, pos, rot, parent, beforeAwake);
            if (original is Component comp)
            {
                int index = comp.gameObject.components.IndexOf(comp);
                GameObject clone = CloneTree(comp.gameObject, pos, rot, parent, beforeAwake);
                return (T)(Object)clone.components[index];
            }
            return (T)original.MemberwiseCloneObject();
        }

        static GameObject CloneTree(GameObject original, Vector3? pos, Quaternion? rot, Transform parent, Action<GameObject> beforeAwake)
        {
            return Host.Build(() =>
            {
                var map = new Dictionary<Object, Object>();
                GameObject root = CopyObjects(original, map);
                root.name = original.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
                // The beforeAwake callback has no Unity counterpart: it gets the finished clone
                // before its Awake and OnEnable run, while Unity calls those inside Instantiate
                // before any caller code sees the copy.
                beforeAwake?.Invoke(root);
                return root;
            });
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            copy.activeSelfFlag = original.activeSelfFlag;
            copy.tag = original.tag;
            copy.layer = original.layer;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).EnabledSilently = b.enabled;
                map[c] = nc;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static bool IsEngineType(Type t) => t.Assembly == engine;

        static IEnumerable<FieldInfo> Fields(Type type, bool engineOwned)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                if (!engineOwned && IsEngineType(t)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (engineOwned || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engineOwned = IsEngineType(from.GetType());
            foreach (FieldInfo f in Fields(from.GetType(), engineOwned))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return v;
                case Array a:
                    {
                        var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                        return copy;
                    }
            }
            Type type = v.GetType();
            // Delegates are passed over by reference here, so a public delegate field of the clone
            // calls the original's handlers; Unity does not serialize delegates and leaves the
            // clone's field at its initial value.
            if (type.IsValueType || v is Delegate) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsSerializable && !IsEngineType(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(v, copy, map);
                return copy;
            }
            // An instance of a class without [Serializable] ends up shared between original and
            // clone here, whereas Unity skips such a field and keeps the clone's own initial
            // value.
            return v;
        }
    }
}
