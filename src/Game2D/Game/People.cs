/*
 * Drives one person card: a state machine whose setter shows the matching state object and starts
 * timers. Update runs those timers so that a free person may start drinking, an incapacitated one
 * recovers, and a killed one is handed to PeopleManager for death. Force, shown on the card and
 * used for mission checks, is starting strength scaled by force perks plus a bonus for each
 * completed mission.
 */
namespace Game2D.Game
{
    using Game2D.Shop;
    using Sirenix.OdinInspector;
    using Sirenix.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class People : SerializedMonoBehaviour
    {
        public Sprite[] allImage;
        public enum StatePeople
        {
            free,
            drink,
            drive,
            injured,
            kill,
            selected
        }

        [HideInInspector]
        public Image mainImage;
        public Text manNameText;
        public Text strongText;
        public Image selectedGo;
        [HideInInspector]
        public float startStrong;
        [NonSerialized]
        [OdinSerialize]
        public Dictionary<StatePeople, GameObject> stateGo;

        public int indexId;
        float withOutWorkTimer;
        /// <summary>
        /// While isCanNotWork is set, this counts down from timerWound, and UseKid ends the
        /// incapacity at zero.
        /// </summary>
        float cannotWorkTimer;
        float deathTimer;
        bool isCanNotWork;

        StatePeople currentState;

        public StatePeople State {
            get { return currentState; }
            set { 
                // Kill is final: once set, every later assignment is ignored.
                if (currentState == StatePeople.kill)
                    return;
                currentState = value;
                switch (currentState)
                {
                    case StatePeople.kill:
                        // Death follows after timerWound divided by 1.5, so timerWound 30 gives 20
                        // seconds.
                        deathTimer = ShopController.Instance.playParam.timerWound/1.5f;
                        PeopleManager.Instance.PreDeath(id);
                        break;
                    case StatePeople.injured:
                        StartCanNotWork();
                        break;
                    default:
                        break;
                }
                
                ShowState(); 
            }
        }

        [HideInInspector]
        public Action<int> onClick = (int a) =>
       {

       };

        public PeopleParam param;
        public int id;

        public void Update()
        {
            if (State == StatePeople.free)
            {
                withOutWorkTimer += Time.deltaTime;
                if (withOutWorkTimer >= 60)
                {
                    // Subtracting keeps any overshoot, so rolls stay one minute of free time
                    // apart.
                    withOutWorkTimer -= 60;
                    float chance = UnityEngine.Random.value;
                    // With the drink perk the roll is multiplied by its value, and without it
                    // the roll is left unchanged.
                    chance *= param.perks[(int)PeopleManager.PerkPeople.drink] ? 
                        PeopleManager.Instance.perks[PeopleManager.PerkPeople.drink].value : 1f;

                    // A perk value below 1 shrinks the roll and so makes drinking more likely.
                    if (chance < ShopController.Instance.playParam.chanceDrink)
                    {
                        State = StatePeople.drink;
                        StartCanNotWork();
                    }
                }
            }
            if (State == StatePeople.kill)
            {
                // When this reaches zero, PeopleManager.Death is called, and it is called again on
                // every later frame for as long as the object keeps updating.
                deathTimer -= Time.deltaTime;
                if(deathTimer <= 0)
                {
                    PeopleManager.Instance.Death(this);
                }
            }
            if (isCanNotWork)
            {
                if (cannotWorkTimer > 0)
                {
                    cannotWorkTimer -= Time.deltaTime;
                  
                }
                else
                {
                    UseKid();
                }
            }
        }

        public bool EnabledToUpgrade()
        {
            // Only free people or people on a drive can be upgraded.
            switch (currentState)
            {
                case StatePeople.free:
                case StatePeople.drive:
                    return true;
               
                default:
                    return false;
            }
        }

        void StartCanNotWork()
        {
            isCanNotWork = true;
            cannotWorkTimer = ShopController.Instance.playParam.timerWound; 
        }

        /// <summary>
        /// Also callable early to end incapacity at once. Only drunk or injured people go back to
        /// free.
        /// </summary>
        public void UseKid()
        {
            isCanNotWork = false;
            if (currentState == StatePeople.drink|| currentState == StatePeople.injured)
            {     
                State = StatePeople.free;
            }
        }
        public void Load(int _id)
        {
            id = _id;
            mainImage.sprite = allImage[param.iconNumber];
            manNameText.text = param.peopleName;
            // Assigns the field directly, so the kill guard and the setter's timers are skipped.
            currentState = StatePeople.free;
            ShowState();
        }

        public void ShowState()
        {
            foreach (var gO in stateGo.Values)
            {
                gO.SetActive(false);
            }
            // A missing state object logs an error and returns before the strength text is
            // refreshed.
            if (!stateGo.Keys.Contains(currentState))
            {
                Debug.LogError("не найдено сосотояние игрока",this);
                return;
            }
            stateGo[currentState].SetActive(true);
            // Force is shown times 100 with no decimals, so 0.85 shows as 85.
            strongText.text = (GetForce()*100f).ToString("f0");
        }

        public void ToBeOrNotToBe(float chance)
        {
            float random = UnityEngine.Random.value;
            // The person dies when the roll is at or below chance, so chance 0.1 kills about one
            // in ten and otherwise injures.
            State = random > chance ? StatePeople.injured : StatePeople.kill;
        }
        
        public float GetForce()
        {
            // With startStrong 0.5, one force perk worth 1.2 and two completed missions, force is
            // 0.6 + 0.2 = 0.8.
            return GetMultyForce() * startStrong + param.missoinCompeted * 0.1f;
        }
        float GetMultyForce()
        {
            float force = 1f;

            for (int i = 0; i < param.perks.Length; i++)
            {
                // The driver, vest and drink perks change speed or drinking rather than force, so
                // they are left out of the multiplier.
                if ((i == (int)PeopleManager.PerkPeople.driver) || (i == (int)PeopleManager.PerkPeople.vest)
                    || (i == (int)PeopleManager.PerkPeople.drink)) continue;
                if (param.perks[i])
                {
                    force *= PeopleManager.Instance.perks[(PeopleManager.PerkPeople)i].value;
                }
            }
            return force;
        }

        public void Select(bool select)
        {
            // Deselecting makes the person free again. The setter keeps a killed person dead.
            State = select ? StatePeople.selected : StatePeople.free;
        }

        public void Click()
        {
            // Killed people ignore clicks. Anyone else passes their id to onClick.
            if (currentState == StatePeople.kill) return; 
            onClick(id);
        }

   
    }
}
