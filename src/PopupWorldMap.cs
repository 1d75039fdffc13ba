/*
 * Builds two lookups keyed by each component's _otherworldID: one for the CompOtherWorld
 * components under WorldRoot/World, one for the CompOtherWorldReport components under UI. Each
 * component is initialised once as it is collected. InitPopup must run first, because UpdateState
 * and UpdateNew only walk these dictionaries. UpdateState re-runs InitOtherWorld on both sets, and
 * UpdateNew runs UpdateNew on world components. The Close button closes the popup through
 * PopupManager with no animation.
 */
using UnityEngine;
using VoxelBusters.Utility;
using System.Collections.Generic;

public class PopupWorldMap : PopupBase{

	GameObject _worldRoot;
	GameObject _uiRoot;
	
	
	/// <summary>
	/// Add throws if two components under the same root share an _otherworldID, so ids must be
	/// unique within each root.
	/// </summary>
	Dictionary<int, CompOtherWorld> _compOtherWorldList = new Dictionary<int, CompOtherWorld>();
	Dictionary<int, CompOtherWorldReport> _compOtherWorldReportList = new Dictionary<int, CompOtherWorldReport>();

	public void InitPopup(){
		_worldRoot = transform.Find("WorldRoot").Find("World").gameObject;
		
		CompOtherWorld[] arrOtherWorld = _worldRoot.GetComponentsInChildren<CompOtherWorld>();
		for (int i = 0; i < arrOtherWorld.Length; i++)
		{
			arrOtherWorld[i].InitOtherWorld();
			_compOtherWorldList.Add(arrOtherWorld[i]._otherworldID, arrOtherWorld[i]);
		}

		_uiRoot = transform.Find("UI").gameObject;
		
		CompOtherWorldReport[] arrOtherWorldAlarm = _uiRoot.GetComponentsInChildren<CompOtherWorldReport>(); 
		for (int i = 0; i < arrOtherWorldAlarm.Length; i++)
		{
			arrOtherWorldAlarm[i].InitOtherWorld();
			_compOtherWorldReportList.Add(arrOtherWorldAlarm[i]._otherworldID, arrOtherWorldAlarm[i]);

		}

	}

	public void UpdateState()
	{

		foreach (var temp in _compOtherWorldList.Values)
		{
			temp.InitOtherWorld();
			
		}

		foreach (var temp in _compOtherWorldReportList.Values)
		{
			temp.InitOtherWorld();

		}
	}
	
	/// <summary>
	/// -1 means every world. UpdateNew(3) updates only world 3 and does nothing if no such id was
	/// collected, while UpdateNew() updates all of them.
	/// </summary>
	public void UpdateNew(int otherWorldID= -1)
	{

		if (-1 != otherWorldID)
		{
			CompOtherWorld compOtherWorld = null;
			if (_compOtherWorldList.TryGetValue(otherWorldID, out compOtherWorld))
			{
				compOtherWorld.UpdateNew();
			}
		}
		else
		{
			foreach (var comp in _compOtherWorldList.Values)
			{
				comp.UpdateNew();
				
			}
		}		
	}

	public override void Message( UIButton btn )
	{
		if(btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);          
        }
	}
	
}
