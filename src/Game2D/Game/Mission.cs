namespace Game2D.Game
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// A crime on the map. Its timer runs in scaled time until a car is sent; running out fails
    /// it. A completed mission, by its timer or by the car's result, leaves the map.
    /// </summary>
    public class Mission : MonoBehaviour, IPointerDownHandler
    {
        public Action<Mission, bool> onComplete = (m, b) =>
        {

        };
        public Action<Mission> onClickMission = (m) =>
        {

        };

        [HideInInspector]
        public Transform wakeUpTransform;
        [HideInInspector]
        public bool useSwat;

        float timer;
        bool timerOn;

        private void Awake()
        {
            onComplete += (m, win) => Destroy(gameObject);
        }

        public void StartMisson(float time)
        {
            timer = time;
            timerOn = true;
        }

        public void CarSend()
        {
            timerOn = false;
        }

        private void Update()
        {
            if (!timerOn) return;
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timerOn = false;
                onComplete(this, false);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onClickMission(this);
        }
    }
}
