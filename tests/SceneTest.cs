using System;
using System.IO;
using Game2D.Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in an empty scene with its own save folder, SDK settings and seed, and the
/// example's Menu and Game scenes registered; Console output is kept in log.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Preferences.KeyValueStore.path = Path.Combine(Application.persistentDataPath, "sdk.json");
        File.WriteAllText(Preferences.KeyValueStore.path, "{\"reward1\": 100}");
        Console.SetOut(log);
        Time.timeScale = 1;
        Host.quit = false;
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Host.scenes["Empty"] = () => { };
        Host.LoadScene("Empty");
    }

    public void Dispose() => Host.LoadScene("Empty");

    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>The Game scene with no missions but the ones a test makes.</summary>
    protected static MissionManager LoadGame()
    {
        Load("Game");
        Game2D.Shop.ShopController.Instance.playParam.chanceForGenerateMission = 0;
        return MissionManager.Instance;
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static void Tap(string name, int number = 1) => Assert.True(Player.Click(name, number), name);
}
