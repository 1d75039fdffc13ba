/*
 * Forwards trigger enter and exit from colliders tagged Area to the CompOtherWorldTile on the
 * collider's parent, which counts them to show or hide the tile.
 */
using UnityEngine;

public class OtherWorldAreaTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag.Equals("Area") == false) return;
		
        // Colliders whose parent has no tile component are ignored.
        CompOtherWorldTile ownerObj = col.transform.parent.GetComponent<CompOtherWorldTile>();
        if (ownerObj != null)
            ownerObj.TriggerEnter();
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag.Equals("Area") == false) return;

        CompOtherWorldTile ownerObj = col.transform.parent.GetComponent<CompOtherWorldTile>();
        if (ownerObj != null)
            ownerObj.TriggerExit();
    }
}
