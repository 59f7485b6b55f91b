/*
 * One shop tile. It makes sure it has a Button, reports a press as its number through click, and
 * switches its open, closed and selected object groups from isOpen and isSelect.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShowItemElem : MonoBehaviour
{
    public Action<int> click;

    public Text costText;
    public Text name;
    public Text countText;

    public Image mainImage;

    public GameObject[] openObj;
    
    public GameObject[] closeObj;

    public GameObject newElem;
    public bool isOpen;

    public bool isSelect;
    Button button;
    public GameObject[] selectObj;
    public int number;

    private void Start()
    {
        
    }
    void Awake()
    {
        
        // A Button is added when missing, so any tile can be pressed and OnDestroy always has one
        // to clear.
        button = GetComponent<Button>();

        if (button == null)
        {
            button = gameObject.AddComponent<Button>();
        }
        
        button.onClick.AddListener(() => { btnClick(); });
    }
    /// <summary>
    /// Applies the flags the panel set beforehand; null entries in the groups are skipped.
    /// </summary>
    public virtual void Show() {
        foreach (var i in closeObj)
        {
            if (i != null)
            {
                i.SetActive(!isOpen);
            }
        }
        foreach (var i in openObj)
        {
            if (i!=null)
            {
                i.SetActive(isOpen);
            }            
        }

        foreach (var i in selectObj)
        {
            if (i != null)
            {
                i.SetActive(isSelect);
            }
        }
    }
    /// <summary>
    /// Here the open/closed display follows selection, not ownership. Selecting shows openObj,
    /// hides closeObj and locks the button so the tile can't be pressed again; selectObj is left as
    /// it is.
    /// </summary>
    public virtual void Select(bool select)
    {
        isSelect = select;
        foreach (var i in closeObj)
        {
            if (i != null)
            {
                i.SetActive(!select);
            }

        }
        foreach (var i in openObj)
        {
            if (i!=null)
            {
                i.SetActive(select);
            }
        }
        button = GetComponent<Button>();

        if (button == null)
        {
            button = gameObject.AddComponent<Button>();
        }
        button.interactable = !select;
    }
    public void btnClick()
    {
        // With no subscriber, the press is ignored.
        if (click != null)
        {
            click(number);
        }
    }

    public void OnDestroy()
    {
        button.onClick.RemoveAllListeners();


    }
    void Update()
    {
        
    }
}
