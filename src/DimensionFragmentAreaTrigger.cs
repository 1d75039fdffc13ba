/*
 * Forwards trigger enter and exit events to the tile that owns the collider. Only colliders tagged
 * "Area" count, and their parent must carry CompDimensionFragmentTile. Anything else is ignored,
 * and each tile keeps its own overlap count.
 */
using System;
using UnityEngine;

public class DimensionFragmentAreaTrigger : MonoBehaviour
{
    void OnTriggerEnter (Collider col)
    {
        if (col.gameObject.tag.Equals ("Area") == false) {
            return;
        }

        var comp = col.transform.parent.GetComponent<CompDimensionFragmentTile> ();
        if (comp != null) {
            comp.TriggerEnter ();
            return;
        }
    }

    void OnTriggerExit (Collider col)
    {
        if (col.gameObject.tag.Equals ("Area") == false) {
            return;
        }

        var comp = col.transform.parent.GetComponent<CompDimensionFragmentTile> ();
        if (comp != null) {
            comp.TriggerExit ();
            return;
        }
    }
}
