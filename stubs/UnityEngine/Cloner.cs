// Stand-in of the Unity engine's serializer as Instantiate and AddComponent use it, written from
// the game's needs: serialized fields (public or [SerializeField]) are copied, references into
// the copied hierarchy are pointed at the copies, and strings/arrays/lists never start as null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>The fields that the serializer keeps: every field of the engine's own
        /// components, and the public or [SerializeField] fields of the game's scripts.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only NonSerialized and readonly fields are left out, so a public field of a
                    // type Unity cannot serialize, such as a Dictionary, is still copied here.
                    // Unity would leave such a field at its initializer.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !IsEngineType(t)) continue;
                    if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            return s_fields[type] = list.ToArray();
        }

        internal static void ApplySerializerDefaults(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null || IsEngineType(f.DeclaringType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static GameObject CloneHierarchy(GameObject original, Transform parent, Action<Transform> place, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            Engine.Suspend();
            try
            {
                GameObject copy = CopyObjects(original, map);
                copy.name = original.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                else { copy.transform.position = original.transform.position; copy.transform.rotation = original.transform.rotation; copy.transform.localScale = original.transform.lossyScale; }
                place?.Invoke(copy.transform);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                return copy;
            }
            finally { Engine.Resume(); }
        }

        static GameObject CopyObjects(GameObject original, Dictionary<object, object> map)
        {
            bool rect = original.transform is RectTransform;
            GameObject copy = rect ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.m_bActiveSelf = original.m_bActiveSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            CopyFields(original.transform, copy.transform, map);
            foreach (Component c in original.m_components)
            {
                if (c is Transform || c.m_bDestroyed) continue;
                Component cc = copy.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).m_bEnabled = b.m_bEnabled;
                map[c] = cc;
            }
            foreach (Transform child in original.transform.m_children)
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string s: return s;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in l) list.Add(CopyValue(e, map));
                    return list;
                case Events.UnityEventBase ev: return ev.Copy();
                // Any other value is copied as it is, so a plain class instance ends up shared by
                // the original and the clone; Unity's serializer deep-copies [Serializable] class
                // fields on Instantiate.
                default: return value;
            }
        }
    }
}
