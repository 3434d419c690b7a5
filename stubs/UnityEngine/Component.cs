// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (enabled state, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transformValue;
        public string tag { get => go.tag; set => go.tag = value; }
        /// <summary>
        /// This is a plain string comparison, so any tag compares without complaint, whereas Unity
        /// reports an error for a tag that is not defined in the project.
        /// </summary>
        public bool CompareTag(string t) => go.tag == t;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb) EngineLoop.RefreshOne(mb);
            }
        }

        public bool isActiveAndEnabled => enabledValue && !(go is null) && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enabledCalled, started;
        [NonSerialized] internal System.Reflection.MethodInfo updateMethod;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go is null || go.isAsset || destroyed || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineLoop.coroutines)
                if (co.owner == this && co.root == routine) co.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var co in EngineLoop.coroutines) if (co.owner == this) co.done = true;
        }
    }
}
