/*
 * Moves the car at a constant speed along a list of waypoint transforms, with InitWay setting the
 * speed so that the given distance takes the given time. Update advances it by speed times scaled
 * delta time each frame and calls onArived with toHome once the last point is reached. ReverseWay
 * reverses that same list in place, so the caller's list is reversed too, and sends the car back
 * at the unchanged speed.
 */
namespace Game2D.Game
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Drives the crew along a way of waypoints so that the whole way takes the given time, then
    /// drives it back home.
    /// </summary>
    public class Car : MonoBehaviour
    {
        [HideInInspector]
        public List<People> manInCar = new List<People>();
        [HideInInspector]
        public float result;

        public Action<Car, bool> onArived = (c, b) =>
        {

        };

        List<Transform> way;
        int nextPoint;
        float speed;
        bool drive;
        bool toHome;

        public void InitWay(List<Transform> _way, float distance, float time)
        {
            way = _way;
            // For example, a distance of 12 over a time of 10 gives 1.2 units per second; a time
            // of zero would make the speed infinite or NaN.
            speed = distance / time;
            nextPoint = 0;
            drive = true;
        }

        public void ReverseWay()
        {
            way.Reverse();
            nextPoint = 0;
            toHome = true;
            drive = true;
        }

        private void Update()
        {
            if (!drive) return;
            float step = speed * Time.deltaTime;
            // Leftover movement carries past reached points. A step of 1.2 with 0.5 left to the
            // next point lands on it, and the remaining 0.7 moves toward the point after.
            while (nextPoint < way.Count)
            {
                Vector3 target = way[nextPoint].position;
                float distance = Vector3.Distance(transform.position, target);
                if (distance > step)
                {
                    transform.position += (target - transform.position) * (step / distance);
                    return;
                }
                step -= distance;
                transform.position = target;
                nextPoint++;
            }
            drive = false;
            onArived(this, toHome);
        }
    }
}
