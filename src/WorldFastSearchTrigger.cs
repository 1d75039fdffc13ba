/*
 * Lets the fast-search cursor select the world it touches. Entering a collider tagged
 * "FastSearchArea" classifies the parent CompWorld and passes it to the CompFastSearch above this
 * object. Leaving any such collider clears the selection with null and None.
 */
using UnityEngine;

public class WorldFastSearchTrigger : MonoBehaviour 
{
	public WorldFastSearchTrigger()
	{

	}

	private void OnTriggerEnter(Collider col)
	{			
		if (!col.gameObject.tag.Equals("FastSearchArea"))
			return;
		
		CompWorld worldComp = col.transform.parent.GetComponent<CompWorld>();
		if (worldComp != null)
		{
			// The first match wins. World id 1 is Town; next, an _isPossibleSearchWorld of -1 is
			// impossible to search; with no world data, the design table's monster-defence check
			// applies; otherwise the character, camp and suppressor indices are tried in that
			// order. If nothing matches, the type stays None.
			CompFastSearch.SelectWorldType type = CompFastSearch.SelectWorldType.None;

			if (worldComp._worldID == 1)
				type = CompFastSearch.SelectWorldType.Town;
			if (type == CompFastSearch.SelectWorldType.None && worldComp._isPossibleSearchWorld == -1)
				type = CompFastSearch.SelectWorldType.ImPossibleSearchWorld;

			if (type == CompFastSearch.SelectWorldType.None && worldComp._world == null)
			{
				DesignWorld world = TableManager.Instance.GetWorld(worldComp._worldID);
				if (world.IsMonsterDefense())
					type = CompFastSearch.SelectWorldType.MonsterDefence;
			}
			else if (type == CompFastSearch.SelectWorldType.None)
			{
				if (worldComp._world._charIdx > 0)
					type = CompFastSearch.SelectWorldType.SearchCharacter;
				else if (worldComp._world._campId > 0)
					type = CompFastSearch.SelectWorldType.Camp;
				else if (worldComp._world._suppressorIdx > 0)
					type = CompFastSearch.SelectWorldType.Suppressor;
			}

			CompFastSearch fastSearch = gameObject.GetComponentInParent<CompFastSearch>();
			fastSearch.SelectWorld(worldComp, type);
		}
	}
	
	private void OnTriggerExit(Collider col)
	{
		if (!col.gameObject.tag.Equals("FastSearchArea"))
			return;
		
		CompFastSearch fastSearch = gameObject.GetComponentInParent<CompFastSearch>();
		fastSearch.SelectWorld(null, CompFastSearch.SelectWorldType.None);
	}
}
