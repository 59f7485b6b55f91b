// Stand-in for the analytics service (AnalyticsPack): holds the current menu; each event prints
// its name and arguments instead of being sent.
using UnityEngine;

namespace AnalyticsPack
{
    public enum Menu { MainMenu, Levels, ShopWindow, GameWindow, PauseWindow, WinWindow, LoseWindow, NoMoneyWindow }

    public class Analytics
    {
        public static Analytics Instance { get; } = new Analytics();
        public Menu currentMenu;
        public readonly Events events = new Events();
    }

    public class Events
    {
        static void Send(string name, params object[] args) => Debug.Log($"Analytics: {name}({string.Join(", ", args)})");
        public void NoMoney(Menu menu) => Send(nameof(NoMoney), menu);
        public void TapShop(Menu menu) => Send(nameof(TapShop), menu);
        public void TapPause(Menu menu) => Send(nameof(TapPause), menu);
        public void TapPlayGame(Menu menu) => Send(nameof(TapPlayGame), menu);
        public void StartLevel(int level, int attempt) => Send(nameof(StartLevel), level, attempt);
        public void WinLevel(int level) => Send(nameof(WinLevel), level);
        public void Loselevel(int level) => Send(nameof(Loselevel), level);
    }
}
