namespace Game2D.Shop
{
    using Game2D.UI;
    using System;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Holds the game's balance (playParam) and its shop tabs. On start it initializes and shows
    /// each tab, then raises onLoad.
    /// </summary>
    public class ShopController : MonoBehaviourSingleton<ShopController>
    {
        public static Action onLoad = () =>
        {

        };

        public PlayParam playParam;
        public ShopTab[] tabs;

        private void Start()
        {
            foreach (var tab in tabs)
            {
                tab.Initialize();
                tab.itemShopPanel.Show();
            }
            onLoad();
        }

        /// <summary>
        /// A locked item is bought with the scene's money, an unlocked one is selected.
        /// </summary>
        public void ClickItem(ShopTab tab, int index)
        {
            ShopTabSaveContainer save = tab.saveContainer;
            if (save.bountElement[index] != 1)
            {
                if (!FindObjectOfType<BaseSceneManager>().Buy(tab.shopLoadData[index].cost)) return;
                save.bountElement[index] = 1;
                save.countElement[index]++;
            }
            save.selectedElement = index;
            tab.SaveData();
            tab.OnSetNewParam(index);
            tab.itemShopPanel.Show();
        }

        [Serializable]
        public class ShopTabSaveContainer
        {
            public int countElementTab;
            public int[] bountElement;
            public int[] countElement;
            public int selectedElement;

            /// <summary>
            /// An empty container when nothing was saved yet.
            /// </summary>
            public static ShopTabSaveContainer Load(string path)
            {
                if (!File.Exists(path)) return new ShopTabSaveContainer();
                return JsonUtility.FromJson<ShopTabSaveContainer>(File.ReadAllText(path));
            }

            public void Save(string path)
            {
                File.WriteAllText(path, JsonUtility.ToJson(this));
            }
        }

        [Serializable]
        public class ItemShop
        {
            public string name;
            public int cost;
        }
    }
}
