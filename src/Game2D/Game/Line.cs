/*
 * Holds a segment and a side flag. CheckInside tests a point's slope from the origin against the
 * segment's slope and returns true when the comparison agrees with checkUp.
 */
namespace Game2D.Game
{
    using UnityEngine;

    public struct Line
    {
        private bool checkUp;
        private Vector2 endPoint;

        private Vector2 startPoint;

        public Line(Vector2 _startPoint, Vector3 _endPoint, bool _checkUp)
        {
            startPoint = _startPoint;
            // The Vector3 end point is converted to Vector2, so its z is dropped.
            endPoint = _endPoint;
            checkUp = _checkUp;
        }

        private bool CheckInside(Vector2 point)
        {
            float kPoint = point.y / point.x;
            float k = (startPoint.y - endPoint.y) / (startPoint.x - endPoint.x);

            var check = kPoint > k;
            if (checkUp && check != false || !checkUp && check == false)
            {
                return true;
            }
            return false;
        }
    }
}
