// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events), pointer events
// (UnityEngine.EventSystems), scene loading (UnityEngine.SceneManagement), and the editor's
// UnityEventTools that set the persistent listeners a scene file holds. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Persistent listeners are scene data (copied by Instantiate); runtime ones are added by code.</summary>
    public class UnityEvent
    {
        internal List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void RemoveAllListeners() => calls = null;

        public void Invoke()
        {
            foreach (var (target, method, args) in persistent.ToList().Where(p => p.target))
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            calls?.Invoke();
        }

        internal UnityEvent Retargeted(Dictionary<Object, Object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var t) ? t : p.target, p.method, p.args)).ToList();
            return copy;
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;

    /// <summary>The editor's way of wiring a scene's persistent listeners: the target must be an Object.</summary>
    public static class UnityEventTools
    {
        static void Add(UnityEvent unityEvent, Delegate call, params object[] args) => unityEvent.persistent.Add(((Object)call.Target, call.Method, args));
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => Add(unityEvent, call);
        public static void AddIntPersistentListener(UnityEvent unityEvent, UnityAction<int> call, int argument) => Add(unityEvent, call, argument);
        public static void AddFloatPersistentListener(UnityEvent unityEvent, UnityAction<float> call, float argument) => Add(unityEvent, call, argument);
        public static void AddBoolPersistentListener(UnityEvent unityEvent, UnityAction<bool> call, bool argument) => Add(unityEvent, call, argument);
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>At the end of the frame the loaded scene is destroyed and the host builds this one.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Host.pendingScene = sceneName;
    }
}
