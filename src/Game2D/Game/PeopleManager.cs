/*
 * Builds the crew once the shop has loaded: ShopController.onLoad triggers SpawnPeople, which
 * clones the prefab carCount times under the container, each clone with a profile read from its
 * own save file. MissionManager.onOpenMission sets whether crew taps count. While a mission is
 * open, a tap selects a free person or deselects a selected one and reports the change to
 * MissionManager, and closing the mission deselects everyone. Both handlers sit on static events,
 * so they are added in Awake and removed in OnDestroy to keep a destroyed manager from being
 * called.
 */
namespace Game2D.Game
{
    using Game2D.Shop;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Spawns the crew with their saved profiles and lets the player pick them for the open
    /// mission.
    /// </summary>
    public class PeopleManager : MonoBehaviourSingleton<PeopleManager>
    {
        /// <summary>
        /// One per slot of PeopleParam.perks. The vest and driver perks speed the car.
        /// </summary>
        public enum PerkPeople
        {
            strong,
            aim,
            vest,
            medic,
            negotiator,
            drink,
            sniper,
            dog,
            hacker,
            driver,
            leader,
            veteran
        }

        [Serializable]
        public class Perk
        {
            public float value;
        }

        public Dictionary<PerkPeople, Perk> perks;
        public People prefab;
        public Transform container;
        [HideInInspector]
        public List<People> peoples = new List<People>();

        bool missionOpen;

        private void Awake()
        {
            ShopController.onLoad += SpawnPeople;
            MissionManager.onOpenMission += OpenMission;
        }

        private void OnDestroy()
        {
            ShopController.onLoad -= SpawnPeople;
            MissionManager.onOpenMission -= OpenMission;
        }

        static string DataPath(int id)
        {
            // For example, id 2 gives people2.sav in the persistent data folder.
            return Path.Combine(Application.persistentDataPath, "people" + id + ".sav");
        }

        void SpawnPeople()
        {
            PlayParam playParam = ShopController.Instance.playParam;
            for (int i = 0; i < playParam.carCount; i++)
            {
                People man = Instantiate(prefab, container);
                man.param = PeopleParam.Load(DataPath(i));
                man.startStrong = playParam.startCarStrong;
                man.mainImage = man.GetComponent<Image>();
                man.onClick = ClickPeople;
                man.Load(i);
                peoples.Add(man);
            }
        }

        void OpenMission(Mission mission, bool open)
        {
            missionOpen = open;
            if (open) return;
            foreach (var man in peoples.Where(p => p.State == People.StatePeople.selected))
            {
                man.Select(false);
            }
        }

        void ClickPeople(int id)
        {
            if (!missionOpen) return;
            // First throws InvalidOperationException if no person has this id, for example after
            // Death has removed them.
            People man = peoples.First(p => p.id == id);
            if (man.State == People.StatePeople.free)
            {
                man.Select(true);
                MissionManager.Instance.AddManToMission(man);
            }
            else if (man.State == People.StatePeople.selected)
            {
                man.Select(false);
                MissionManager.Instance.RemoveManToMission(man);
            }
        }

        public void SaveData(int id)
        {
            peoples.First(p => p.id == id).param.Save(DataPath(id));
        }

        /// <summary>
        /// The dying person's profile is replaced by a fresh one, so they are not loaded again.
        /// </summary>
        public void PreDeath(int id)
        {
            // The fresh profile has twelve perk slots, one per PerkPeople value, all false.
            new PeopleParam { perks = new bool[12] }.Save(DataPath(id));
        }

        public void Death(People people)
        {
            // Once removed from the list, the person is no longer found by ClickPeople or
            // SaveData.
            peoples.Remove(people);
            Destroy(people.gameObject);
        }
    }
}
