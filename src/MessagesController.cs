/*
 * Shows queued status messages one at a time in a single Text. Each Add looks up the fixed text
 * for a Mas key, optionally appends extra text, queues the message, and starts display if nothing
 * is showing. The coroutine fades the text in over 0.5 s, holds it for 2 s, fades it out over 0.5
 * s, then clears isShow and takes the next message, so the queue is served first in, first out.
 * isShow is the only guard against overlapping coroutines. Insatance finds and caches the first
 * controller in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagesController : MonoBehaviour
{
    private static MessagesController instance;

    #region Serialized

    private string srtingmassage;

    public Text textMassage;
    private string timeToShow;

    #endregion Serialized

    #region PrivateServer

    private List<Masssage> massagesQueue = new List<Masssage>();

    [SerializeField]
    private bool isShow;

    private Color startColor;

    /// <summary>
    /// Every Mas value has an entry here, so the lookups in Add find a text. A new Mas member
    /// without an entry would make Add throw KeyNotFoundException.
    /// </summary>
    private Dictionary<Mas, string> Massages = new Dictionary<Mas, string>
    {
        { Mas.bornNew, " New little fish are born!"},
                        { Mas.makeChild, "New fish have bred! "},
                        { Mas.deadForTime, "Fish died from oldness! "},
                        { Mas.deadForFood, "Fish died from hunger!"},
                        {Mas.AquaClear, "You've cleaned the aquarium.  " },
                         { Mas.DirtyAqua, "The glass is dirty. " },
                        { Mas.FishGrow, "The fish has grown! "},
                        {Mas.NewDecor, "You've invested the new decoration. " },
                        { Mas.Sellfish ,"You've sold your fish."},
                        { Mas.NewFish, " You've got new fish."},
                        { Mas.SellDecor, "You've sold all decorations. "},
                        {Mas.fishNotGlad,"is unhappy! " },
                        {Mas.fishGlad,"  is happy!"},
                        {Mas.AquaFull,"Aquarium full"},
                        {Mas.NeedMoreDecor,"Need more decor"},

    };

    #endregion PrivateServer

    public enum Mas
    {
        bornNew,
        makeChild,
        deadForTime,
        deadForFood,
        AquaClear,
        DirtyAqua,
        FishGrow,
        NewDecor,
        AquaFull,
        Sellfish,
        NewFish,
        SellDecor,
        fishNotGlad,
        fishGlad,
        NeedMoreDecor


    }

    #region PublicServer

    /// <summary>
    /// One queued message: its key, its fixed text, and the extra text shown directly after it.
    /// </summary>
    [System.Serializable]
    public class Masssage : MonoBehaviour
    {
        public Mas key;
        public string stringValue;

        public string addToMassage;

        public Masssage(Mas _key, string _stringValue, string _addToMassage)
        {
            key = _key;
            stringValue = _stringValue;
            addToMassage = _addToMassage;
        }

        public Masssage(Mas _key, string _stringValue)
        {
            key = _key;
            stringValue = _stringValue;
            addToMassage = string.Empty;
        }
    }

    /// <summary>
    /// Cached after the first successful find. Returns null while no controller exists in the
    /// scene.
    /// </summary>
    public static MessagesController Insatance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MessagesController>();
            }
            return instance;
        }
    }

    #endregion PublicServer

    private void Start()
    {
    }

    public void Add(Mas mas)
    {
        massagesQueue.Add(new Masssage(mas, Massages[mas]));
        MassageAdd();
    }

    /// <summary>
    /// add follows the fixed text with no separator; for example, fishGlad with "X" shows "  is
    /// happy!X".
    /// </summary>
    public void Add(Mas mas, string add)
    {
        massagesQueue.Add(new Masssage(mas, Massages[mas], add));
        MassageAdd();
    }

    private void MassageAdd()
    {
        if (!isShow)
        {
            ShowMassage();
        }
    }

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield immediately, so isShow is already
    /// true when the entry is removed.
    /// </summary>
    private void ShowMassage()
    {
        if (massagesQueue.Count > 0 && !isShow)
        {
            StartCoroutine(ShowMassageCoroutine(massagesQueue[0]));
            massagesQueue.RemoveAt(0);
        }
    }

    private IEnumerator ShowMassageCoroutine(Masssage mas)
    {
        isShow = true;
        float toShow = 0.5f;
        float tShowStart = toShow;
        srtingmassage = mas.addToMassage;
        textMassage.gameObject.SetActive(true);
        textMassage.text = mas.stringValue + srtingmassage;
        Color fadeColor = textMassage.color;
        fadeColor.a = 0;
        textMassage.color = fadeColor;
        fadeColor.a = 1;
        while (toShow > 0)
        {
            toShow -= Time.deltaTime;
            // Alpha rises linearly: 0.25 s into the 0.5 s fade-in it is (0.5 - 0.25) / 0.5 = 0.5.
            fadeColor.a = (tShowStart - toShow) / tShowStart;
            textMassage.color = fadeColor;
            yield return 0;
        }
        yield return new WaitForSeconds(2f);
        fadeColor.a = 0;
        // The fade-out divides by the same tShowStart (0.5), so alpha goes from about 1 down to 0.
        toShow = 0.5f;
        while (toShow > 0)
        {
            toShow -= Time.deltaTime;
            fadeColor.a = toShow / tShowStart;
            textMassage.color = fadeColor;
            yield return 0;
        }
        // isShow is cleared after the fade-out, so an Add during it waits its turn. Moves on to the
        // next queued message, if there is one.
        isShow = false;
        ShowMassage();
    }

    private void Update()
    {
    }
}
