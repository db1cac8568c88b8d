// Part of the engine stand-in: Instantiate's copy of a GameObject's whole hierarchy. Each component
// gets a copy of the fields Unity would serialize (for engine and plug-in stand-ins, all their
// fields); references that point inside the original hierarchy point inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Simulation
{
    /// <summary>
    /// Copies by reflection rather than through Unity's serialize-and-deserialize round trip:
    /// CreateObjects first builds and maps every object, so fields copied afterwards can point at
    /// any clone. A null field stays null here, where Unity's serializer would give a serialized
    /// array, List or [Serializable] class field an empty instance.
    /// </summary>
    public static class HierarchyCloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Clone(GameObject original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                GameObject root = CreateObjects(original, map);
                root.name = original.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform && from.GetType() == typeof(Transform))) CopyFields(from, pair.Value, from.GetType(), map);
                }
                if (parent != null) root.transform.SetParent(parent, worldStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                return root;
            }
            finally { Engine.EndDefer(); }
        }

        static GameObject CreateObjects(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name);
            if (original.transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.tag = original.tag;
            copy.layer = original.layer;
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) ((Behaviour)nc).enabled = false;
                copy.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in original.transform.Children())
            {
                GameObject cc = CreateObjects(child.gameObject, map);
                cc.transform.SetParent(copy.transform, false);
            }
            foreach (Component c in original.components)
                if (!(c is Transform) && !c.isDestroyed) Engine.ComponentAdded((Component)map[c]);
            return copy;
        }

        static bool IsStandIn(Type t)
        {
            string asm = t.Assembly.GetName().Name;
            return asm == "UnityEngine" || asm == "Plugins";
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool all = IsStandIn(t);
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (!all && !Serialized(f)) continue;
                    object value;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, 0, all, out value)) f.SetValue(to, value);
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // Copies a value as Unity's serializer would; false where Unity would not serialize it.
        static bool TryCopy(object value, Type declared, Dictionary<Object, Object> map, int depth, bool all, out object result)
        {
            result = value;
            if (value == null) return true;
            Object uo = value as Object;
            if (uo != null)
            {
                Object mapped;
                if (map.TryGetValue(uo, out mapped)) result = mapped;
                return true;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (depth > 7) return false;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e;
                    if (TryCopy(src.GetValue(i), t.GetElementType(), map, depth + 1, all, out e)) dst.SetValue(e, i);
                }
                result = dst;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in src)
                {
                    object e;
                    TryCopy(item, t.GetGenericArguments()[0], map, depth + 1, all, out e);
                    dst.Add(e);
                }
                result = dst;
                return true;
            }
            Delegate d = value as Delegate;
            if (d != null)
            {
                if (!all) return false;
                // A listener wired to a script of the hierarchy calls that script's clone (as a persistent
                // listener set in the inspector does).
                Object mapped;
                Object target = d.Target as Object;
                if (target != null && map.TryGetValue(target, out mapped)) result = Delegate.CreateDelegate(t, mapped, d.Method);
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || (t.IsGenericType && !all)) return all;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            all |= IsStandIn(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Flags))
                {
                    if (f.IsStatic || (!all && !Serialized(f))) continue;
                    object v;
                    if (TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, all, out v)) f.SetValue(copy, v);
                }
            result = copy;
            return true;
        }
    }
}
