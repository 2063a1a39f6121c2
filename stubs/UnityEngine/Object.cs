// Stand-in for the Unity engine: Object, the base of engine objects (identity, destroyed == null, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        /// <summary>Same object, or null compared with a destroyed object.</summary>
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        /// <summary>Destroyed at the end of the frame (at the start of the next one when called between frames), or after t game seconds.</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineHost.ScheduleDestroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            go.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });

        /// <summary>Components on GameObjects active in the scene (no prefabs, no inactive ones), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
            => EngineHost.objects.ToArray().Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    /// <summary>Instantiate: copies a hierarchy and its serialized fields the way Unity's serializer does.</summary>
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Clone<T>(T original, Action<Transform> place) where T : Object
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0, true);
            root.name = source.name + "(Clone)";
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            place?.Invoke(root.transform);
            root.isAsset = EngineHost.BuildingPrefabs;
            if (root.activeInHierarchy) EngineHost.Activate(root);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { layer = src.layer, m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = go.AttachRaw((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.isAsset = false;
                childCopy.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        /// <summary>Engine-defined types copy all their fields; others only what Unity serializes.</summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth, bool component)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = component && t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && !Serialized(f))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
        }

        static bool Serialized(FieldInfo f) => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            // A nested collection such as int[][] or List<int[]> passes this check, so its
            // elements get copied here, while Unity's serializer does not serialize such nested
            // collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || CustomSerializable(t);
        }

        static bool CustomSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (value is Array a && t.GetArrayRank() == 1)
            {
                Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)value) list.Add(CopyValue(e, map, depth));
                return list;
            }
            if (depth < 10 && CustomSerializable(t))
            {
                object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
                CopyFields(value, copy, t, map, depth + 1, false);
                return copy;
            }
            return value;
        }
    }
}
