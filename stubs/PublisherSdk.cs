// Stand-in for the publisher's ad SDK. Its classes keep the hidden names the game's files spell.
// No ads are shown: its ads count as loaded, each ad call prints what it was asked, and its
// settings (keys, delays) come from one small JSON file, KeyValueStore.path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;

public static class Mswiiq6459jFIe7548rJnrHv6590Po
{
    public static string currentBookId;
}

public static class DozHUDAPVH2072ZGvSh7378hewx7961nPCDA
{
    public static void AddOnLoadListener(Action<bool> listener) => listener(true);
    public static void RemoveOnLoadListener(Action<bool> listener) { }
    public static float GetDelay(string key, bool fallback) => (float)(Preferences.KeyValueStore.Find(key)?.GetDouble() ?? 0);
}

public class oAGZeCy1343NdnIk7521atAAw8981SROZDHQ
{
    public static oAGZeCy1343NdnIk7521atAAw8981SROZDHQ Instance { get; } = new oAGZeCy1343NdnIk7521atAAw8981SROZDHQ();
    public void Show(string placement) => Debug.Log("Ads: Show " + placement);
    public void PauseIntervalAd() => Debug.Log("Ads: PauseIntervalAd");
    public void StartIntervalAd() => Debug.Log("Ads: StartIntervalAd");
    public void SetGameSceneFlag(bool flag) => Debug.Log("Ads: SetGameSceneFlag " + flag);
}

public static class Vkysp5625RD7546XYlogjb5676CxsPx
{
    public static event Action OnClearPrefs;

    /// <summary>The SDK's own "clear my data": the player's prefs are deleted and the game told.</summary>
    public static void ClearPrefs()
    {
        PlayerPrefs.DeleteAll();
        OnClearPrefs?.Invoke();
    }
}

namespace AdvertisingPack
{
    public static class EventManager
    {
        static readonly Dictionary<string, UnityAction> listeners = new Dictionary<string, UnityAction>();

        public static void AddEventListener(string eventName, UnityAction listener) => listeners[eventName] = Listeners(eventName) + listener;
        public static void RemoveEventListener(string eventName, UnityAction listener) => listeners[eventName] = Listeners(eventName) - listener;

        /// <summary>Raised by the SDK, e.g. its age gate's "StartAgeDependentPlugins".</summary>
        public static void TriggerEvent(string eventName) => Listeners(eventName)?.Invoke();

        static UnityAction Listeners(string eventName) => listeners.TryGetValue(eventName, out var l) ? l : null;
    }
}

namespace Preferences
{
    public static class KeyValueStore
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "sdk_settings.json");

        internal static JsonElement? Find(string name)
        {
            if (!File.Exists(path)) return null;
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            return document.RootElement.TryGetProperty(name, out var value) ? value.Clone() : (JsonElement?)null;
        }

        public static string GetKey(string name) => Find(name)?.ToString();
    }
}
