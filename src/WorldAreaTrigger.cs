/*
 * Forwards trigger enter and exit events from colliders tagged "Area" to the map. A CompTown on
 * the collider's own object takes priority; otherwise a CompWorld on the collider's parent gets
 * the call. All other colliders are ignored.
 */
using UnityEngine;

public class WorldAreaTrigger : MonoBehaviour 
{
	public WorldAreaTrigger()
	{

	}

	private void OnTriggerEnter(Collider col)
	{			
		if (!col.gameObject.tag.Equals("Area"))
			return;
		
		CompTown townComp = col.gameObject.GetComponent<CompTown>();
		if (townComp != null)
		{
			townComp.TriggerEnter();
			return;
		}
		
		CompWorld worldComp = col.transform.parent.GetComponent<CompWorld>();
		if (worldComp != null)
		{
			worldComp.TriggerEnter();
			return;
		}
	}
	
	private void OnTriggerExit(Collider col)
	{
		if (!col.gameObject.tag.Equals("Area"))
			return;
		
		CompTown townComp = col.gameObject.GetComponent<CompTown>();
		if (townComp != null)
		{
			townComp.TriggerExit();
			return;
		}
		
		CompWorld worldComp = col.transform.parent.GetComponent<CompWorld>();
		if (worldComp != null)
		{
			worldComp.TriggerExit();
			return;
		}
	}
}
