// Part of the engine stand-in: what Object.Instantiate does to a hierarchy. Unity copies each
// object with its components and their serialized fields (public or [SerializeField] fields of
// scripts, the whole state of built-in components), re-pointing references into the copied
// hierarchy at the copies; [Serializable] classes, lists and arrays are copied by value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class ObjectCopier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        public static GameObject CopyHierarchy(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            return root;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyObjects(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Serialized(f)) continue;
                    object value = Convert(f.GetValue(from), f.FieldType, map);
                    if (value != Skip) f.SetValue(to, value);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType == typeof(Behaviour)) return true;
            if (f.DeclaringType.Assembly == engine) return f.DeclaringType != typeof(Object);
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static readonly object Skip = new object();

        static object Convert(object value, Type type, Dictionary<Object, Object> map)
        {
            // A null stays null in the copy here, while Unity's serializer gives a null array,
            // list or [Serializable] class field an empty or new instance.
            if (value == null) return null;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type vt = value.GetType();
            // Every struct is copied as it stands here; Unity serializes only structs marked
            // [Serializable] and its own value types, so another struct field keeps its default in
            // a Unity copy.
            if (vt.IsPrimitive || vt.IsEnum || vt == typeof(string) || vt.IsValueType) return value;
            if (vt.IsArray)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(vt.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object item = Convert(source.GetValue(i), vt.GetElementType(), map);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    object c = Convert(item, vt.GetGenericArguments()[0], map);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(vt))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                // Every instance field of a [Serializable] class is copied here, private and
                // [NonSerialized] ones too; Unity copies only the public or [SerializeField] ones.
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (f.IsStatic) continue;
                        object v = Convert(f.GetValue(value), f.FieldType, map);
                        f.SetValue(copy, v == Skip ? null : v);
                    }
                return copy;
            }
            return Skip;
        }
    }
}
