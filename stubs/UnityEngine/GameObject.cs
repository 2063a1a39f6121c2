// Stand-in for the Unity engine: GameObject (components, activation, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        /// <summary>Prefab (asset) root: never active in the scene, kept by scene loads; EngineHost.BuildingPrefabs or a registration sets it.</summary>
        internal bool isAsset;
        internal bool keepOnLoad;
        /// <summary>
        /// Any int is stored here, unlike Unity, where layer is a property that rejects values
        /// outside 0 to 31 with an error.
        /// </summary>
        public int layer;

        public GameObject(string name) : this(name, EngineHost.BuildingPrefabs) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Each object starts with a RectTransform as components[0], which the transform
            // property reads; in Unity a new GameObject gets a plain Transform and has a
            // RectTransform only once one is added.
            AttachRaw(new RectTransform());
            EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !isAsset && !destroyed && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            EngineHost.HierarchyChanged(this, was);
        }

        internal Component AttachRaw(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            EngineHost.Register(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds [RequireComponent] types first; Awake (then OnEnable) runs at once when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            // Asking for any Transform type, RectTransform included, returns the existing
            // transform and adds nothing; Unity instead replaces a plain Transform when a
            // RectTransform is added.
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AttachRaw((Component)Activator.CreateInstance(componentType, true));
            if (activeInHierarchy) EngineHost.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (includeInactive || activeInHierarchy)
                foreach (T c in components.OfType<T>()) return c;
            foreach (Transform child in transform.children)
            {
                T c = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(includeInactive, result);
        }

        void Collect<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(includeInactive, result);
        }

        /// <summary>Calls the method on every MonoBehaviour of this object, private ones too (not on inactive objects).</summary>
        public void SendMessage(string methodName) => EngineHost.Dispatch(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => EngineHost.Dispatch(this, methodName, value, true, SendMessageOptions.RequireReceiver);
    }
}
