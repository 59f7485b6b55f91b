/*
 * Fills and refreshes the tiles of one shop tab. Initialize is called from ShopTab.Initialize; it
 * creates or reuses ShowItemElem tiles, names them from tab.shopLoadData and hooks up their
 * clicks. Show then copies cost, count, open and selected state from tab.saveContainer into each
 * tile. A click goes through Click to the parent ShopController along with the tile index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game2D.Shop
{
    public class ShowItemShopBase : MonoBehaviour
    {
        public List<ShowItemElem> itemsShow;
        public ShowItemElem prefab;
        public bool usePrefabInChild;
        protected ShopController shop;
        
        public Sprite[] itemShowImage;

        protected ShopTab tab;
        [Header("For Generate")]
        public bool inShop1Emem;
        public Transform generateParrent;

        void Awake()
        {
            shop = GetComponentInParent<ShopController>();
        }
        /// <summary>
        /// When useCloud is off, ShopTab calls this for each item index before Initialize, and the
        /// result replaces the sheet cost; the base version gives 0.
        /// </summary>
        public virtual int GetCost(int level)
        {
            return 0;
        }
        /// <summary>
        /// With no prefab set, the first child tile becomes the template for the tiles built.
        /// </summary>
        public virtual void Initialize(ShopTab _tab)
        {
            tab = _tab;
            // Tiles are built only when the inspector list is empty. A prefilled list is used as
            // it is, but every index in it must also be valid in shopLoadData.
            if (itemsShow.Count==0)
            {
                if (prefab==null)
                {
                    prefab = GetComponentInChildren<ShowItemElem>();
                    if (prefab==null)
                    {
                        Debug.LogError(("В магазине " + name + "  не найдены ShowItemElem для показа"),this);
                        return;
                    }
                }
                itemsShow = new List<ShowItemElem>();
                if (!inShop1Emem)
                {
                    // One tile is made per sheet row. The loop runs backwards, but only the count
                    // matters, because numbers are assigned later by list position.
                    for (int i = tab.shopLoadData.Length-1; i >=0 ; i--)
                    {
                        
                        itemsShow.Add(Instantiate(prefab, generateParrent != null ? generateParrent : transform));
                    }
                }
                else
                {
                    itemsShow.Add(Instantiate(prefab, generateParrent != null ? generateParrent : transform));
                }
                
            }
            // The template stays hidden so it is not shown as an extra tile; tiles listed in the
            // inspector need none.
            if (prefab != null) prefab.gameObject.SetActive(false);
            for (int i = 0; i < itemsShow.Count; i++)
            {
                // The handler is added only while nothing is subscribed, so running Initialize
                // again does not attach Click twice.
                if (itemsShow[i].click == null)
                {
                    itemsShow[i].click += Click;
                }
                // The list index is the number the tile reports, and also its index into
                // shopLoadData and the save arrays.
                itemsShow[i].number = i;
                itemsShow[i].name.text = tab.shopLoadData[i].name;
                if (itemShowImage.Length>0)
                {
                    if (!inShop1Emem)
                    {
                        // When the counts differ, no tile gets a sprite and the error is logged
                        // once per tile.
                        if (itemShowImage.Length!= itemsShow.Count)
                        {
                            Debug.LogError("В показе магазина  на совпадает количество задаемых картинок  и кколичество элементов в магазине .", this);
                        }
                        else
                        {
                            itemsShow[i].mainImage.sprite = itemShowImage[i];
                        }
                       
                    }
                    else
                    {
                        // For example, with selectedElement 2 the single tile shows
                        // itemShowImage[2].
                        itemsShow[i].mainImage.sprite = itemShowImage[tab.saveContainer.selectedElement];
                    }                    
                }
            }
        }
        public virtual void Show()
        {
            for (int i = 0; i < itemsShow.Count; i++)
            {
                // countElement and bountElement are read at each tile index, so both arrays need
                // at least itemsShow.Count entries.
                itemsShow[i].costText.text = tab.shopLoadData[i].cost.ToString();
                if (itemsShow[i].countText != null)
                {
                    itemsShow[i].countText.text = tab.saveContainer.countElement[i].ToString();
                }

                itemsShow[i].isOpen = tab.saveContainer.bountElement[i] == 1;
                itemsShow[i].isSelect = tab.saveContainer.selectedElement == i;
                itemsShow[i].Show();
            }
        }
        
        public void Click(int elem)
        {
            shop.ClickItem(tab, elem);
        }

        public void OnDestroy()
        {
            for (int i = 0; i < itemsShow.Count; i++)
            {
                if (itemsShow[i].click != null)
                {
                    itemsShow[i].click -= Click;
                }
            }
        }
    }
}
