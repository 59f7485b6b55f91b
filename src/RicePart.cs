/*
 * Draws a polyline through the local positions of the first transform path's points, using a
 * LineRenderer added at Awake. SetLineParam sets its material and width and switches it to local
 * space. GenerateRace copies the stored positions into the line when asked to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RicePart : MonoBehaviour
{
    private Transform[] path;
    public List<TransformPath> allPath;
    [Tooltip("изменение направлене движения (sin , cos)  угла.")] private List<Vector2> besiePos;
    public List<Vector2> wayPos = new List<Vector2>();

    private LineRenderer line;

    private void Awake()
    {
        line = gameObject.AddComponent<LineRenderer>();
        // Requires allPath to hold at least one entry; only the first path is used.
        path = allPath[0].path;
        besiePos = path.Select(p => (Vector2)p.localPosition).ToList();
    }
    public void SetLineParam(Material material, float lineSize)
    {
        line.material = material;
        line.widthMultiplier = lineSize;
        // Local space matches the localPosition values stored in Awake, so the line follows this
        // object.
        line.useWorldSpace = false;
        line.textureMode = LineTextureMode.Tile;
    }
    public void GenerateRace(bool generate, Vector2 multy)
    {
        if (!generate) return;
        line.positionCount = besiePos.Count;
        // Each Vector2 becomes a Vector3 with z set to zero.
        line.SetPositions(System.Array.ConvertAll<Vector2, Vector3>(besiePos.ToArray(), v => v));
    }
    [System.Serializable]
    public class TransformPath
    {
        public Transform[] path;
    }
}
