// Stand-in of the Unity engine (UnityEngine.Object and the inspector attributes), written from
// the calls that the game makes: "fake null" for destroyed objects, Destroy at the end of the
// frame, Instantiate copying a whole hierarchy, Find of live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_bDestroyed;
        [NonSerialized] private string m_sName = "";
        private static int s_iNextID = 1;
        [NonSerialized] private readonly int m_iID = s_iNextID++;

        public virtual string name { get { return m_sName; } set { m_sName = value ?? ""; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_bDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return m_iID; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity logs a warning and does nothing when the object is not at the root of its
            // hierarchy; this stub marks the root of that hierarchy to survive the load instead.
            if (go != null) go.transform.root.gameObject.m_bDontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, false, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, null, true, t => { t.position = position; t.rotation = rotation; }); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Instantiate(original, parent, true, t => { t.position = position; t.rotation = rotation; }); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        static Object Instantiate(Object original, Transform parent, bool bPlaced, Action<Transform> place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject goOriginal = original as GameObject ?? (original as Component)?.gameObject;
            if (goOriginal == null) return original.CloneAsset();
            GameObject goCopy = Cloner.CloneHierarchy(goOriginal, parent, place, out Dictionary<object, object> map);
            if (original is Component) return (Object)map[original];
            return goCopy;
        }

        /// <summary>Copy of a non-scene asset (a Sprite, a clip ...): a plain field copy.</summary>
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attribute constructors drop their arguments. Unity's keep them in public fields
    /// (header, height, min and max, tooltip).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
