/*
 * Reads an API key from the preferences store and, only when it is non-empty, listens for the
 * "StartAgeDependentPlugins" event. When that event fires, the handler gets the current Unity
 * activity and passes it with the key to the SDK's static initialize method. The static flag is
 * shared by all instances, so the SDK is initialized once per loaded domain.
 */
using System;
using AdvertisingPack;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Starts the Cuebiq plugin once age-dependent plugins may run.
/// </summary>
public class CuebiqInit : MonoBehaviour
{
    private static bool isInited = false;
    private string apiKey = string.Empty;

    /// <summary>
    /// Sets up the plugin to be run.
    /// </summary>
    private void Awake()
    {
        string key = Preferences.KeyValueStore.GetKey("DFAipbBj4615cmTI7465L6844");
        if (!string.IsNullOrEmpty(key))
        {
            apiKey = key;
        }

        if (string.IsNullOrEmpty(apiKey)) { return; }

        EventManager.RemoveEventListener("StartAgeDependentPlugins", new UnityAction(StartPlugin));
        EventManager.AddEventListener("StartAgeDependentPlugins", new UnityAction(StartPlugin));
    }

    /// <summary>
    /// Initialize the Cuebiq plugin.
    /// </summary>
    private void StartPlugin()
    {
        try
        {
            if (!isInited)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    using (AndroidJavaClass android = new AndroidJavaClass("com.cuebiq.cuebiqsdk.CuebiqSDK"))
                    {
                        android.CallStatic("initialize", jo, apiKey);
                        // Set only after initialize returns without throwing, so a failed attempt
                        // is retried when the event fires again.
                        isInited = true;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
