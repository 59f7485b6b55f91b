using System;
using UnityEngine;
#if SERIALIZATION_ODIN
using Sirenix.OdinInspector;
using Sirenix.Serialization;
#endif
namespace Game2D.Shop
{
    [System.Serializable]
    public class PlayParam
    {
        public int carCount;
        
        #region BaseParam
        public float startCarStrong;
        public float timerMission;
        public float timeToDrive;
        public float timerWound;
        public float timerForNextMisson;
        public float chanceToAddPerk;
        public float chanceForGenerateMission;
        public float chanceDrink;
        public float chanceToDie;
        public float valueWinMission;
        public float addValueYes;
        public float addValueNo;
        public float starValue;
        public int missionReward;
        #endregion
    }

}
