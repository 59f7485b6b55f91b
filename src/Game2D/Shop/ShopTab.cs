using Game2D.UI;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
#if SERIALIZATION_ODIN
using Sirenix.OdinInspector;
using Sirenix.Serialization;
#endif
namespace Game2D.Shop
{
    [System.Serializable]
    public class ShopTab
    {
        public string name;
        [HideInInspector]
        public ShopController.ShopTabSaveContainer saveContainer;

        public ShowItemShopBase itemShopPanel;
        bool initialize;
        public bool useCloud;
        public int containerLenght;
        public ShopController.ItemShop[] shopLoadData;

        public Action<int> OnSetNewParam=new Action<int>((int a)=> { });
        
        public void LoadData()
        {
            saveContainer = ShopController.ShopTabSaveContainer.Load(Path.Combine(Application.persistentDataPath, "shopData" + name + ".sav"));
            SaveData();
        }
        public void SaveData()
        {
            saveContainer.Save(Path.Combine(Application.persistentDataPath, "shopData" + name + ".sav"));
        }

        public void Initialize()
        {
            if (!initialize)
            {
                shopLoadData = SheetReader.ReadSheet<ShopController.ItemShop>(BaseSceneManager.balanceSheetId, name);
                if ( shopLoadData ==null )
                {
                    Debug.Log("Данные с облака не записались в словварь,  возможно имя магазина указано не верно");
                    return;
                }
                if (!useCloud)
                {
                    for (int i = 0; i < shopLoadData.Length; i++)
                    {
                        shopLoadData[i].cost = itemShopPanel.GetCost(i);
                    }
                }

                LoadData();
                if (saveContainer.countElementTab==0)
                {
                    if (containerLenght==0)
                    {
                        saveContainer.countElementTab = shopLoadData.Length;
                    }
                    else
                    {
                        saveContainer.countElementTab = containerLenght;
                    }
                    int ssize = saveContainer.countElementTab;
                    saveContainer.bountElement = new int[ssize];
                    saveContainer.bountElement[0] = 1;
                    saveContainer.countElement = new int[ssize];
                }
            }
            initialize = true;
            itemShopPanel.Initialize(this);
        }
    }
}
