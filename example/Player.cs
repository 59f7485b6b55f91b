// The player's side of the host: what the screen shows, and a tap on an object by its name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    static List<GameObject> Active() => Host.Objects.Where(g => g.activeInHierarchy).ToList();

    /// <summary>Every active object that shows a text or a fill below 1, or takes taps.</summary>
    public static string Look()
    {
        var active = Active();
        var screen = new StringBuilder();
        foreach (var g in active)
        {
            var parts = new List<string>();
            var text = g.GetComponent<Text>();
            var image = g.GetComponent<Image>();
            var button = g.GetComponent<Button>();
            if (text) parts.Add("\"" + text.text + "\"");
            if (image && image.enabled && image.fillAmount < 1) parts.Add($"fill {image.fillAmount:F2}");
            if (button) parts.Add(button.interactable ? "[tap]" : "[tap: off]");
            else if (g.GetComponent<IPointerDownHandler>() != null) parts.Add("[tap]");
            if (parts.Count == 0) continue;
            var same = active.Where(o => o.name == g.name).ToList();
            screen.AppendLine(g.name + (same.Count > 1 ? " " + (same.IndexOf(g) + 1) : "") + " " + string.Join(" ", parts));
        }
        return screen.ToString();
    }

    /// <summary>
    /// Taps the Nth active object of that name: its pointer-down handlers, then its button. Runs the
    /// tap's frame and the next, so a scene it loads has started.
    /// </summary>
    public static bool Click(string name, int number = 1)
    {
        var target = Active().Where(g => g.name == name).ElementAtOrDefault(number - 1);
        if (target == null) return false;
        try
        {
            foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
            var button = target.GetComponent<Button>();
            if (button && button.interactable) button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        Host.Frame();
        Host.Frame();
        return true;
    }
}
