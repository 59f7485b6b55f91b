/*
 * Runs the mission loop: a repeating timer randomly spawns missions at free crime points, each
 * built from one random people-count, type and situation parameter. Clicking a mission pauses the
 * game and opens a window where people are gathered into manArrive, and sending them spawns a car
 * that follows a road path to the mission. On arrival the crew's total force is weighed against
 * the mission's strength, which moves the saved progress bar toward a win or a loss. On the trip
 * home the same result decides whether the crew comes back free or each member risks injury or
 * death. Progress and mission counts persist in PlayerPrefs.
 */
namespace Game2D.Game
{
    using Game2D.Shop;
    using Game2D.Tutor;
    using Game2D.UI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class MissionManager : MonoBehaviourSingleton<MissionManager>
    {

        /// <summary>
        /// One entry of each of these three arrays is picked per mission, in this order, so index 1
        /// of a mission's list always comes from missionType.
        /// </summary>
        public MissionParam[] missionPeopleCount;
        public MissionParam[] missionType;
        public MissionParam[] missionSituation;

        [HideInInspector]
        public List<People> manArrive;
        
        /// <summary>
        /// Maps each live mission to its three parameters. Entries are added in GenerateMission and
        /// removed in CompleteMission.
        /// </summary>
        Dictionary<Mission, List<MissionParam>> missions;

        private PlayParam loadParam;
        private GameManager gM;



        //generate missin
        [Header("Generate Mission")]
        public Text[] missionTexts;
        public GameObject missionWindows;
        public Text missionStrong;
        public Image diffImage;
        public Sprite[] allDiffImage;
        public Button closeMission;
        public Button sendCarToMis;

        /// <summary>
        /// Only ever set to false here.
        /// </summary>
        private bool startGenerate;
        private CompositeDisposable dispCheckGround;
        /// <summary>
        /// Multipliers for the mission's own timer. One is picked at random per mission and applied
        /// to timerMission.
        /// </summary>
        public float[] missionRandomTimes;

        //mission progress
        [Header("Mission progress")]
        public Image progressImage;
        public Color startProgressColor;
        public Color endProgressColor;
        private float missionProgress;
        int allMissions;
        int completeMissions;

        [Header("Audio")]

        public AudioClip completeAudio;
        public AudioClip startMissionAudio;
        public AudioClip sendCarSound;

        public AudioClip generateAudio;
        public AudioClip faleAudio;


        //drive within
        [Header("Mission Car")]
        public Car carPrefab;
        /// <summary>
        /// Candidate spawn points. A point is free when no live mission has it as its
        /// wakeUpTransform.
        /// </summary>
        public List<Transform> crimePoint;
        public List<Car> cars;
        private RoadManager roadManager;
        /// <summary>
        /// Holds only cars on the outbound trip. Each is removed on reaching its mission, so a
        /// returning car is no longer here.
        /// </summary>
        Dictionary<Car, Mission> carOnDrive;

        //current mission

        [Header("Mission")]
        public Mission prefabMisson;
        Mission currentOpenMission;
        bool buster1Use = false;
        bool buster2Use = false;
        /// <summary>
        /// Booster 1 halves the mission's strength through useSwat, and booster 2 shortens the
        /// drive. Both flags stay set until the next SendCar consumes them. Any other number is
        /// ignored.
        /// </summary>
        public void UseBooster(int boosterNum)
        {
            if (boosterNum == 1)
                buster1Use = true;
            if (boosterNum == 2)
                buster2Use = true;
        }



        private void Awake()
        {
            // All setup waits for the shop's load event, because Init needs
            // ShopController.Instance.playParam.
            ShopController.onLoad += Init;
        }
        private void OnDestroy()
        {
            // Stops the repeating generation timer so it cannot fire on a destroyed object.
            if (dispCheckGround != null)
                dispCheckGround.Dispose();
            ShopController.onLoad -= Init;
            // Init has not run yet when the shop never loaded.
            if (missions == null) return;
            foreach (var miss in missions.Keys)
            {
                miss.onComplete -= CompleteMission;
                miss.onClickMission -= ClickMission;
            }

            foreach (var civilCar in carOnDrive.Keys)
            {
                civilCar.onArived -= CarArrived;
            }
        }
        private void Init()
        {
            gM = FindObjectOfType<GameManager>();
            roadManager = FindObjectOfType<RoadManager>();
            loadParam = ShopController.Instance.playParam;
            carOnDrive = new Dictionary<Car, Mission>();
            missions = new Dictionary<Mission, List<MissionParam>>();
            closeMission.onClick.AddListener(CloseMission);
            sendCarToMis.onClick.AddListener(SendCar);
            dispCheckGround = new CompositeDisposable();
            // Every timerForNextMisson seconds a roll is made. With chanceForGenerateMission 0.3,
            // about three ticks in ten spawn a mission.
            Observable.Timer(TimeSpan.FromSeconds(loadParam.timerForNextMisson))
                .Repeat()
                .Subscribe(_ =>
                {
                    float random = UnityEngine.Random.value;
                    if (random < loadParam.chanceForGenerateMission)
                    {
                        GenerateMission();
                    }

                }).AddTo(dispCheckGround);

          

            var mP = PlayerPrefs.GetFloat("MissionProgress", 0);
            allMissions = PlayerPrefs.GetInt("MissionAll");
		    completeMissions = PlayerPrefs.GetInt("MissionCommplete");
            // Zero counts as no saved progress. DisposeAll writes 0, so the next run starts again
            // from starValue.
            if (mP > float.Epsilon)
                missionProgress = mP;
            else
            {
                missionProgress = loadParam.starValue;
            }


            progressImage.fillAmount = missionProgress;
            // The bar's color runs from startProgressColor at 0 to endProgressColor at 1.
            progressImage.color = Color.Lerp(startProgressColor, endProgressColor,missionProgress);
        }

        public void TutorGenerateMission()
        {
            gM.btnShop(false); 
            GenerateMission();
        }

        public void TutorShowMission()
        {
            // Opens the first registered mission. Enumerable.First throws when no mission exists,
            // so a mission must have been generated first.
            ShowMissionWindows(missions.Keys.First());
        }

        public void ShowMissionWindows(Mission mission)
        {
            Time.timeScale = 0;
            // Every opening starts an empty crew, and UpdateMissionWindows keeps sending disabled
            // until someone is added.
            manArrive = new List<People>();
            onOpenMission(mission, true);
            this.currentOpenMission = mission;
            missionWindows.SetActive(true);
            // Picks the difficulty sprite by the type's position in missionType, so allDiffImage
            // must line up with that array.
            int indexType = Array.IndexOf(missionType, missions[mission][1]);

            
            diffImage.sprite = allDiffImage[indexType];
            for (int i = 0; i < missions[mission].Count; i++)
            {
                missionTexts[i].text = missions[mission][i].disc;
                
            }
            // Strength is shown as the sum of the three strong values times 100, so 0.25 + 0.5 +
            // 0.25 displays as 100.
            missionStrong.text = (missions[mission]
                .Select(p => p.strong)
                .Sum() * 100f).ToString();
            UpdateMissionWindows();
        }

        public void UpdateMissionWindows()
        {
            sendCarToMis.interactable = manArrive.Count > 0;
        }


        /// <summary>
        /// Starts as an empty delegate, so it can be invoked before anyone subscribes.
        /// </summary>
        public static Action<Mission, bool> onOpenMission = (a, b) =>
         {

         };

        public void AddManToMission(People man)
        {
            manArrive.Add(man);
            UpdateMissionWindows();
        }

        public void RemoveManToMission(People man)
        {
            manArrive.Remove(man);
            UpdateMissionWindows();
        }

        public void CloseMission()
        {
            Time.timeScale = 1;
            missionWindows.SetActive(false);
            onOpenMission(currentOpenMission, false);
            gM.PlayAudio(startMissionAudio);
        }

        private void DisposeAll()
        {
            if (dispCheckGround != null)
                dispCheckGround.Dispose();
            // Wipes every saved key, not only the mission ones, then stores progress 0 so the next
            // Init falls back to starValue.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetFloat("MissionProgress", 0);
            startGenerate = false;
        }

        private void ClickMission(Mission miss)
        {
            Time.timeScale = 0;
            Debug.Log("CLik Miis");
            ShowMissionWindows(miss);
        }

        public void BtnDebugCompleteMission(bool win)
        {
            CompleteMission(null, win);
        }

        /// <summary>
        /// A success adds addValueYes and pays missionReward, and a failure subtracts addValueNo. A
        /// null mission comes from the debug button and only changes the counters and the bar.
        /// </summary>
        private void CompleteMission(Mission miss, bool retultPositive)
        {
            allMissions++;
            if (retultPositive) {
                completeMissions++;
                gM.PlayAudio(completeAudio);
                missionProgress += loadParam.addValueYes;
                gM.AddMoney(loadParam.missionReward);
            }
            else
            {
                gM.PlayAudio(faleAudio);
                missionProgress -= loadParam.addValueNo;
            }

            if (miss != null) { 
                missions.Remove(miss);
		        miss.onComplete -= CompleteMission;
            }
            
            PlayerPrefs.SetFloat("MissionProgress", missionProgress);
            PlayerPrefs.SetInt("MissionAll",allMissions);
            PlayerPrefs.SetInt("MissionCommplete", completeMissions);
            progressImage.fillAmount = missionProgress;
            progressImage.color = Color.Lerp(startProgressColor, endProgressColor,missionProgress);

            // The two end checks exclude each other. For example, progress 0.95 plus addValueYes
            // 0.1 reaches 1.05 and wins, and any drop to 0 or below loses. Both paths stop mission
            // generation first.
            if (missionProgress > 1)
            {
                DisposeAll();
                gM.Win(allMissions,completeMissions);
            }

            if (missionProgress <= 0)
            {
                DisposeAll();
                gM.Lose();
            }
        }

        public void SendCar()
        {
            // Sending closes the window the same way CloseMission does, restoring time scale and
            // telling listeners the mission is no longer open.
            Time.timeScale = 1;
            gM.PlayAudio(startMissionAudio);
            gM.PlayAudio(sendCarSound);
            onOpenMission(currentOpenMission, false);
            missionWindows.SetActive(false);

            Transform targetMission = currentOpenMission.transform;
            Car car = Instantiate(carPrefab, roadManager.startPoint.position, Quaternion.identity);
            float distance;
            List<Transform> wayPoints;
            wayPoints = roadManager.GetWayToTarget(targetMission.position, out distance);
            currentOpenMission.CarSend();
            // Booster 1 is stored on the mission, because the strength check runs later in
            // CarArrived.
            currentOpenMission.useSwat = buster1Use;
           
            bool vest = false;
            float timer = loadParam.timeToDrive;

            foreach (var man in manArrive)
            {
                man.State = People.StatePeople.drive;

                // Either the driver perk or the vest perk sets the speed-up flag, and one such
                // member is enough for the whole car.
                if (man.param.perks[(int)PeopleManager.PerkPeople.driver] || man.param.perks[(int)PeopleManager.PerkPeople.vest])
                    {
                    vest = true; 
                }
               

                car.manInCar.Add(man);
            }

            // The list now belongs to the car's crew. ShowMissionWindows builds a new one before
            // the next use.
            manArrive = null;
            // Each speed-up multiplies the drive time by 0.66, so timeToDrive 30 becomes 19.8 with
            // one and about 13.07 with both.
            timer *= !vest ? 1 : 0.66f;
            timer *= !buster2Use ? 1: 0.66f;

            // Registered before the arrival handler is attached, so the first arrival can look up
            // its mission.
            carOnDrive.Add(car, currentOpenMission);

            car.InitWay(wayPoints, distance,timer);

            car.onArived += CarArrived;
            // Boosters apply to one send only.
            buster1Use = false;
            buster2Use = false;
        }

        private void CarArrived(Car car, bool arrivedHome)
        {
            // The first arrival is at the mission. The car is reversed, and the same handler fires
            // again when it reaches home.
            if (!arrivedHome) {
                Mission targetMis = carOnDrive[car];
                carOnDrive.Remove(car);
                car.ReverseWay();
                float result = 0;
                float force = missions
                    [targetMis]
                    .Select(p => p.strong)
                    .Sum();
                // With strengths summing to 1.0, swat halves this to 0.5, and a crew with total
                // force 0.4 then gets result 0.8. With valueWinMission 1 the bound is 0.75, so
                // that mission succeeds.
                force *= !targetMis.useSwat ? 1 : 0.5f;
                float man = car.manInCar.Select(p => p.GetForce()).Sum();

                result = man / force;

                car.result = result;
                if (result < 0.75f * loadParam.valueWinMission) {
                    // Invoking onComplete reaches CompleteMission through the subscription made in
                    // GenerateMission, which drops the mission from missions.
                    targetMis.onComplete(targetMis, false);

                }
                else
                { 
                    targetMis.onComplete(targetMis,true);
                }
            }
            else
            {
                car.onArived -= CarArrived;
              
                Debug.Log(car.result);
                // The same bound as the mission check: a crew that won its mission comes home free.
                if (car.result >= 0.75f * loadParam.valueWinMission)
                {

                    car.manInCar.ForEach(p => {
                        
                        p.State = People.StatePeople.free;
                        p.param.missoinCompeted++;
                        PeopleManager.Instance.SaveData(p.id);
                        p.ShowState();
                    });
                }
                else {
                    // The death chance falls as the result nears the win bound. With
                    // valueWinMission 1 and chanceToDie 0.4, result 0.6 gives 0.1, 0.3 gives 0.2,
                    // and 0.2 gives the full 0.4.
                    float chanseToDie = 0; 


                    if (car.result > 0.5f * loadParam.valueWinMission)
                    {
                        chanseToDie = loadParam.chanceToDie/4;
                    }
                    else if (car.result > 0.25f * loadParam.valueWinMission)
                    {
                        chanseToDie = loadParam.chanceToDie / 2;
                    }
                    else
                    {
                        chanseToDie = loadParam.chanceToDie;
                    }

                    car.manInCar.ForEach(p => { 
                        p.ToBeOrNotToBe(chanseToDie); });
                    TutorialController.Instance.ShowTutorType(TutorialController.WindowsType.aid);
                }
                
            
                Destroy(car.gameObject);
            }
          
        }
       
        public Mission GenerateMission()
        {
            gM.PlayAudio(generateAudio);
            List<MissionParam> missionValues = new List<MissionParam>();
            // The order of these three adds fixes the meaning of indexes 0 to 2 used by
            // ShowMissionWindows.
            var m1 = missionPeopleCount.RandomItem();
            var m2 = missionType.RandomItem();
            var m3 = missionSituation.RandomItem();
            missionValues.Add(m1);
            missionValues.Add(m2);
            missionValues.Add(m3);
            List<Transform> occupiedPoint = missions.Keys.Select(p => p.wakeUpTransform).ToList();//Массив занятых точек
            Transform[] notOccupiedPoint = crimePoint.Except(occupiedPoint).ToArray(); //Массив свободных точек
           
            // The generate sound has already played even when no point is free and null is
            // returned.
            if (notOccupiedPoint.Length == 0)
            {
                Debug.LogWarning("Не найдены свободные позиции для генерации миссии");
                return null;
            }
            Transform startPoint = notOccupiedPoint.RandomItem();
            
            Mission instaMission = Instantiate(prefabMisson, startPoint.position, Quaternion.identity);
            instaMission.wakeUpTransform = startPoint;
            instaMission.onComplete += CompleteMission;
            instaMission.onClickMission += ClickMission;
            // Mission time is timerMission scaled by a random entry, so timerMission 60 with a
            // pick of 1.5 gives 90.
            instaMission.StartMisson(loadParam.timerMission * missionRandomTimes.RandomItem());
            missions.Add(instaMission,missionValues);

            
             return instaMission;
        }

        /// <summary>
        /// A mission ingredient: disc is its shown text, and strong is its share of the strength
        /// the crew's force is measured against.
        /// </summary>
        [Serializable]
        public class MissionParam
        {
            public string disc;
            public float strong;

            public MissionParam(string _disc, float _strong)
            {
                strong = _strong;
                disc = _disc;
            }
        }

        /// <summary>
        /// Builds a new parameter whose strength is the sum of both inputs.
        /// </summary>
        private MissionParam CombineMission(MissionParam m1, MissionParam m2)
        {
            return new MissionParam(m1.disc + "/n" + m2.disc, m1.strong + m2.strong);
        }
    }
}
