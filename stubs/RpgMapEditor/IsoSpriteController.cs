// Stand-in for the RPG Map Editor asset's IsoSpriteController (CreativeSpore.RpgMapEditor): keeps a
// character's sprites in draw order by their height on the map, the lower on the screen the nearer.
// Depth is the object's world y plus AddZ (a positive AddZ puts it further back, as Unity's z does);
// each LateUpdate the object's SpriteRenderers (itself and its children) get sortingOrder
// -round(depth * 100). Nothing is drawn here; the order is kept for whoever reads it.
using UnityEngine;

namespace CreativeSpore.RpgMapEditor
{
    public class IsoSpriteController : MonoBehaviour
    {
        /// <summary>Extra depth added to the object's own.</summary>
        public float AddZ { get; set; }

        private void LateUpdate()
        {
            int order = -Mathf.RoundToInt((transform.position.y + AddZ) * 100f);
            foreach (var r in GetComponentsInChildren<SpriteRenderer>(true)) r.sortingOrder = order;
        }
    }
}
