// The start: does the host's part of a Unity player. It builds the scenes, starts in Menu, raises
// the SDK's "StartAgeDependentPlugins" once, and reads the player's commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Scenes.Register();
        Host.LoadScene("Menu");
        AdvertisingPack.EventManager.TriggerEvent("StartAgeDependentPlugins");
        Host.Frame();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (words[0] == "look") Console.Write(Player.Look());
            else if (words[0] == "wait" && words.Length > 1) Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            else if (words[0] == "click" && words.Length > 1)
            {
                if (!Player.Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1)) Console.WriteLine("Нет такого объекта: " + words[1]);
            }
            else Console.WriteLine("Команды: look, click NAME [N], wait SECONDS, quit");
        }
    }
}
