/*
 * Builds and runs an other-world map screen. On Awake it finds the world hierarchy, registers
 * every tile component by tile ID, skins the town sprite and shows or hides the town's report
 * badge, then after a short delay enables zoom and scrolling and centres the view on a focus tile.
 * Other code reaches tiles through the ID dictionary to refresh them, play effects, toggle touch
 * hints or add essence production. Clicks on world buttons arrive in Message, which opens the town
 * popup or sends a report request. Update refreshes the badge once per second, but only after
 * UpdateReport has run once.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion


public class OtherWorldManager : MonoBehaviour
{
	private Transform	_worldRoot;
	private Transform	_world;
	private Transform	_townReport;
	private UILabel		_townReportLabel;

	private CompOtherWorldTown	_compTown;
	private ScrollItem			_worldScrollItem;

	/// <summary>
	/// Set by UpdateReport, so the per-second refresh in Update stays off until InitWorld has found
	/// the badge and filled it once.
	/// </summary>
	private bool	isReportInit = false;
	
	/// <summary>
	/// Tile components keyed by their _tileID, filled once in SetupWorld; a duplicate ID makes Add
	/// throw there.
	/// </summary>
	private Dictionary<int, CompOtherWorldTile> _dicCompOtherWorldList = new Dictionary<int, CompOtherWorldTile>();

	int	prevSeconds = -1;
	
	void Awake()
	{
		InitWorld();
	}

	void Update()
	{
		// Throttles to whole-second steps. With prevSeconds at 5, a frame at 5.9 s gives a
		// difference of 0 and returns, while a frame at 6.0 s passes and stores 6. The starting
		// value of -1 lets the first frame through.
		if(prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds)
			prevSeconds = (int)Math.Truncate(Time.time);
		else
		   return;
		if(isReportInit == true)
			UpdateReport();
	}
	
	public void InitWorld()
	{
		_worldRoot			= transform.Find("WorldRoot");
		
		_world = _worldRoot.Find("World");
		_worldScrollItem	= _world.GetComponent<ScrollItem>();

		UISprite sprite = _world.Find("Town").GetComponent<UISprite>();

		_townReport			= _world.Find("Town").Find("Report");
		_townReportLabel	= _townReport.Find("Label").GetComponent<UILabel>();

		SceneDirector.BuildButtonMessage(_world.gameObject, this, "Message");
		
		// Must run before the sprite setup below, because it assigns _compTown, whose design data
		// supplies the atlas and image.
		SetupWorld();
		
		sprite.atlas		= ResManager.GetAtlas(_compTown._designOtherWorld._folder, _compTown._designOtherWorld._atlas);
		sprite.spriteName	= _compTown._designOtherWorld._image;
		
		UpdateReport();
		
		// Zoom, scrolling, scale and the first focus are applied 0.1 s later through
		// ResetWorldPosition, not during Awake.
		Invoke("ResetWorldPosition", 0.1f);
	}
	
	private void ResetWorldPosition()
	{
		_world.GetComponent<PinchZoom>().enabled		= true;
		_world.GetComponent<ScrollItem>().enabled		= true;
		
		_world.transform.localScale	= new Vector3(1.02f, 1.02f, 1f);

		MoveFocusTile();
	}
		
	private void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Town") == true)
		{
			CompOtherWorldTown compCity = btn.gameObject.GetComponent<CompOtherWorldTown>();
			if(compCity != null)
			{
				DesignCity designCity	= compCity.GetDesignCity();
				
				PopupManager.PopupType type = Util.FindEnumValue<PopupManager.PopupType>(designCity._popupbackPrefab);
				// None means the design's popup prefab name matched no popup type, so nothing
				// opens.
				if(type != PopupManager.PopupType.None)
				{
					PopupOtherWorldTown popup = PopupManager.Instance.Show<PopupOtherWorldTown>(type, Define.PopupAnimation.Open);
					popup.InitPopup(designCity._cityId);
				}
			}
		}
		else if(btn.gameObject.name.Equals("Report") == true)
		{
			// A full inventory stops the report request and shows a centred message instead.
			if(Global.Instance._GameData.isItemFull(0) == true)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center, 1f);
				return;
			}
			
			WWWReportOtherWorld api = WebConnector.Instance.Add<WWWReportOtherWorld>();
			api._inputParam._worldIdx	= _compTown._cityInfo._worldIdx;
			api._inputParam._worldId	= _compTown._cityInfo._worldId;
			api._inputParam._cityIdx	= _compTown._cityInfo._worldIdx;
			api._inputParam._cityId		= _compTown._cityInfo._cityId;
			api._reqButton				= btn;
			api.Req();
		}
	}

	/// <summary>
	/// Returns a new list of the registered tile IDs, so callers can change it without touching the
	/// dictionary.
	/// </summary>
	public List<int> GetCompWorldList()
	{
		
		List<int> intKeys = new List<int>();
		foreach (int key in _dicCompOtherWorldList.Keys)
		{
			intKeys.Add(key);
		}
		return intKeys;

	}
	
	private void SetupWorld()
	{
		_compTown = _world.gameObject.GetComponentInChildren<CompOtherWorldTown>(true);
		_compTown.InitTown();
		
		CompOtherWorldTile[] tileList = _world.gameObject.GetComponentsInChildren<CompOtherWorldTile>(true);
		for(int i=0; i<tileList.Length; i++)
		{
			// Tiles whose InitIntersects returns false skip InitArea but are still registered.
			if(tileList[i].InitIntersects() == true)
				tileList[i].InitArea();
			
			_dicCompOtherWorldList.Add(tileList[i]._tileID, tileList[i]);
		}
	}

	public void OpenRegionEffect(int tileID)
	{
		CompOtherWorldTile	compWorldTile	= null;
		if(_dicCompOtherWorldList.TryGetValue(tileID, out compWorldTile) == true)
		{
			compWorldTile.Invoke("OpenRegionEffect", 0.2f);
		}
	}
	
	public void UpdateReport()
	{
		CityInfoData	cityData	= _compTown.GetCityInfo();
		
		if(cityData._isReport == true)
		{
			long reward = Global.Instance.GetInventory().GetCityReward(_compTown._cityInfo._cityId);
			_townReportLabel.text = string.Format("{0}", reward);
			
			if(_townReport.gameObject.activeSelf == false)
				_townReport.gameObject.SetActive(true);
		}
		else
		{
			_townReportLabel.text = string.Format("{0}", 0);
			
			if(_townReport.gameObject.activeSelf == true)
				_townReport.gameObject.SetActive(false);
		}
		
		isReportInit = true;
	}
	
	public void UpdateTownState()
	{
		_compTown.UpdateState();
	}
	
	public void UpdateWorldState(int tileID = -1)
	{
		// -1 refreshes every tile and the report badge; any other ID refreshes only that tile, and
		// an unknown ID does nothing.
		if(tileID == -1)
		{
			foreach(var v in _dicCompOtherWorldList)
			{
				v.Value.UpdateWorldInfo();
			}
			UpdateReport();
		}
		else
		{
			CompOtherWorldTile	compWorldTile	= null;
			if(_dicCompOtherWorldList.TryGetValue(tileID, out compWorldTile) == true)
			{
				compWorldTile.UpdateWorldInfo();
			}
		}
	}
	
	public CompOtherWorldTile FindCompOtherWorldTile(int tileID)
	{
		CompOtherWorldTile	compWorldTile	= null;
		_dicCompOtherWorldList.TryGetValue(tileID, out compWorldTile);
		return compWorldTile;
	}
	
	private void MoveFocusTile()
	{
		CompOtherWorldTile compFocus	= FindCompOtherWorldTile(Global.Instance._GameData._focusOtherWorldTileID);
		if(compFocus != null)
		{
			Util.MoveScrollItem(_worldScrollItem, compFocus.transform, true, false);
		}
		else
		{
			Util.MoveScrollItem(_worldScrollItem, _compTown.transform, true, false);
		}
		// The stored focus is cleared after use, so it applies to one opening only; when no tile
		// has that ID, the view centres on the town.
		Global.Instance._GameData._focusOtherWorldTileID = 0;
	}
	
	public void UpdateTownTouch(bool isShow)
	{
		// Returns quietly if called before SetupWorld has found the town.
		if(_compTown == null)
			return;
		
		_compTown.transform.Find("Tutorial").gameObject.SetActive(isShow);
	}
	
	public void UpdateWatchHouseTouch(bool isShow)
	{
		foreach(var village in _dicCompOtherWorldList.Values)
		{
			village.ShowTouchTutorial(isShow);
		}
	}

	public void AddNewEssenceProduction(int tileID, int itemID, long count)
	{
		CompOtherWorldTile	compWorldTile	= null;
		if(_dicCompOtherWorldList.TryGetValue(tileID, out compWorldTile) == true)
		{
			compWorldTile.AddNewEssenceProduction(itemID, count);
		}
	}
}
