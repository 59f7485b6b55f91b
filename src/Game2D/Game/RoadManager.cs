/*
 * Turns a set of road waypoints into a graph and answers path queries from a fixed start point.
 * CreateWayDictionary raycasts from each waypoint in four directions to link it to the road
 * colliders it hits. BuildTree then walks that graph breadth-first from startPoint, storing each
 * point's parent and its accumulated length. GetWayToTarget picks the tree point nearest a
 * position and follows parents back to the start. The calls therefore have to run in that order,
 * since each reads the dictionary the previous one fills.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game2D.Game
{
    public class RoadManager : SerializedMonoBehaviour
    {
        public Transform startPoint;
        /// <summary>
        /// Adjacency map: waypoint to the distinct Race colliders its rays hit.
        /// </summary>
        private Dictionary<Transform, List<Transform>> allRoadsWays;
        [HideInInspector]
        public Dictionary<Transform, WayPointTree> wayTree;
        /// <summary>
        /// Ray order is up, right, down, left.
        /// </summary>
        private Vector2[] directionRay = new Vector2[4] { Vector2.up, Vector2.right, Vector2.down, Vector2.left };
        public Transform[] wayPoints;
        public Sprite sprite;

        public List<Transform> GetWayToTarget(Vector3 pos, out float distanse)
        {
            distanse = 0;
            List<Transform> trans = new List<Transform>();
            // Only points reached by BuildTree are candidates, since the search runs over the tree
            // keys.
            float distMin = wayTree.Keys.Min(p => Vector2.Distance(p.position, pos));
            // Recomputes the same distance expression, so the exact equality matches at least the
            // point that produced the minimum; ties take the first key.
            Transform startW = wayTree.Keys.First(p => Vector2.Distance(p.position, pos) == distMin);
            trans.Add(startW);
            // Caps the backward walk at 50 parent steps; if it runs out, an error is logged and
            // the partial list is returned.
            int iteration = 50;

            while (trans[0] != startPoint && iteration > 0)// поиск пути обратным ходом 
            {
                iteration--;
                // Prepends the parent, so the list ends up ordered from startPoint to the nearest
                // point.
                trans.Insert(0, wayTree[trans[0]].prev);
                if (iteration == 0)
                {
                    Debug.LogError("не найден путь GetWayToTarget", this);
                }
            }
            // Reports the length along tree edges from startPoint to the chosen point, not
            // including the gap from that point to pos.
            distanse = wayTree[startW].distance;
            return trans;
        }

        private void Start()
        {

        }
        bool IsGP(Sprite obj) => obj.name.Contains("gp");
        [Button]
        void BuildTree()
        {
            wayTree = new Dictionary<Transform, WayPointTree>();
            // The start must be one of the listed waypoints before the tree is grown from it.
            if (wayPoints.FirstOrDefault(p => p == startPoint) == null)
            {
                Debug.LogError("Не найдена стартовая точка в массиве всех  поинтов");
                return;
            }
            // The root has no parent and zero length, which is what stops the backward walk in
            // GetWayToTarget.
            wayTree.Add(startPoint, new WayPointTree(null, 0));

            List<Transform> actives = new List<Transform>() { startPoint };
            // Upper bound on dequeued points.
            int ac = 100000;
            while (ac > 0 && actives.Count > 0)
            {
                ac--;
                Transform currentW = actives[0];
                actives.RemoveAt(0);
                // Every point reached here needs an entry in allRoadsWays, which
                // CreateWayDictionary adds only for points whose rays hit something.
                foreach (var next in allRoadsWays[currentW])
                {
                    if (!wayTree.ContainsKey(next))
                    {
                        // Breadth-first, so a point keeps the parent that found it first, by hop
                        // count rather than shortest length; e.g. a start at (0,0) and a neighbour
                        // at (3,0) give it distance 3.
                        wayTree.Add(next, new WayPointTree(currentW, wayTree[currentW].distance + Vector2.Distance(next.position, currentW.position)));
                        actives.Add(next);
                    }
                }
            }
        }
        [Button]
        public void DravAllWays()
        {
            foreach (var rt in allRoadsWays)
            {
                foreach (var target in rt.Value)
                {
                    Debug.DrawLine(rt.Key.position, target.position, Color.red);
                }
            }
        }
        [Button]
        public void DrawTree()
        {
            foreach (var rt in wayTree)
            {
                if (rt.Value.prev != null)
                {
                    Debug.DrawLine(rt.Key.position, rt.Value.prev.position, Color.white);
                }
            }
        }
        [Button]
        void CreateWayDictionary()
        {
            // An existing map is reused, so repeated runs add new links without clearing old ones.
            if (allRoadsWays == null)
            {
                allRoadsWays = new Dictionary<Transform, List<Transform>>();
            }
            RaycastHit2D hit;
            // Converts the layer index to a one-bit mask; layer 8, for example, gives 256.
            int raceMask = (int)Mathf.Pow(2, LayerMask.NameToLayer("Race"));

            foreach (Transform cur in wayPoints)
            {
                foreach (var dir in directionRay)
                {
                    // Starting 0.3 units out from the point's centre, the ray casts 10 units in
                    // each of the four directions, against the Race layer only.
                    hit = Physics2D.Raycast((Vector2)cur.position + dir * .3f, dir, 10, raceMask);
                    if (hit && hit.collider.CompareTag("Race"))
                    {
                        Transform tr = hit.collider.transform;
                        // Skips a ray that reports the waypoint's own collider.
                        if (tr == cur) continue;
                        if (!allRoadsWays.ContainsKey(cur))
                        {
                            allRoadsWays.Add(cur, new List<Transform> { tr });
                        }
                        else if (!allRoadsWays[cur].Contains(tr))
                        {
                            allRoadsWays[cur].Add(tr);
                        }
                    }
                }
            }
        }
        private void Update()
        {
        }
        /// <summary>
        /// Tree node: the point it was reached from and the total edge length from startPoint.
        /// </summary>
        public class WayPointTree
        {
            public Transform prev;
            public float distance;
            public WayPointTree(Transform pr, float dist)
            {
                prev = pr;
                distance = dist;
            }
        }
    }
}
