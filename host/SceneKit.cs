// Small helpers for the scene builders: objects, components and UI widgets made as the scenes and
// prefabs held them.
using System;
using UnityEngine;
using UnityEngine.Simulation;
using UnityEngine.UI;

namespace Host
{
    public static class SceneKit
    {
        // A new object under the parent (null: a scene root).
        public static GameObject Make(string name, Transform parent)
        {
            GameObject g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        // A new object under the parent holding one component.
        public static T Make<T>(string name, Transform parent) where T : Component
        {
            return Make(name, parent).AddComponent<T>();
        }

        // A UI object (with a RectTransform) under the parent holding one component.
        public static T UI<T>(string name, Transform parent) where T : Component
        {
            GameObject g = new GameObject(name, typeof(RectTransform));
            if (parent != null) g.transform.SetParent(parent, false);
            return g.AddComponent<T>();
        }

        // A prefab: a template object that is not in the scene and never wakes.
        public static GameObject Prefab(string name, Action<GameObject> fill)
        {
            return Engine.CreateAsset(() =>
            {
                GameObject g = new GameObject(name);
                fill(g);
                return g;
            });
        }

        // An inactive object, as a screen or panel that the scene saved hidden.
        public static T Hidden<T>(T component) where T : Component
        {
            component.gameObject.SetActive(false);
            return component;
        }
    }
}
