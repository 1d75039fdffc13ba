/*
 * Lets the player choose a look, a pattern and a COA from one scrollable grid per
 * DesignAgitColors.Type, and previews the combination on an emblem instance, either while creating
 * a guild or when changing an existing agit's emblem. InitPopup loads the table rows, builds the
 * grids in InitList and, 0.2 seconds later, FirstFocus passes the starting cells through Select.
 * Select is also the grids' button message. It keeps _selectLook, _selectPattern and _selectCOA
 * current and redraws the preview. On OK, create mode sends WWWCreateGuild at once, while change
 * mode first checks the picks against the saved colors and then opens a PopupBuySell priced with
 * _price. OnChange sends the change request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupGuildAgitEmblemChange : PopupBase 
{
	/// <summary>
	/// Table rows per type, filled once in InitPopup and walked by InitList to build each grid.
	/// </summary>
	private Dictionary<DesignAgitColors.Type, List<DesignAgitColors>> _dataList = new Dictionary<DesignAgitColors.Type, List<DesignAgitColors>>();
	/// <summary>
	/// Per type, maps a color id to its grid cell. Select uses it to switch each cell's "Select"
	/// marker on or off.
	/// </summary>
	private Dictionary<DesignAgitColors.Type, Dictionary<int, GameObject>> _objList = new Dictionary<DesignAgitColors.Type, Dictionary<int, GameObject>>();
	private Dictionary<DesignAgitColors.Type, UIScrollView> _scrollViewList = new Dictionary<DesignAgitColors.Type, UIScrollView>();

	private UILabel _guildMedal;
	private UILabel _cost;

	private GameObject _curEmblem; 
	private int _selectLook;
	private int _selectPattern;
	private int _selectCOA;
	/// <summary>
	/// Set only by the three-argument InitPopup. In create mode the selections and price start at
	/// zero and the medal count shows 0. The parameterless overload leaves it as it is, so it is
	/// false on a fresh instance.
	/// </summary>
	private bool _isCreate;
	private string _guildName;
	private byte _joinWay;
	private int _nationId;
	private int _price;

	/// <summary>
	/// Stores the guild creation fields that the OK handler later copies into WWWCreateGuild.
	/// </summary>
	public void InitPopup (string guildName, byte joinWay, int nationId)
	{
		_guildName = guildName;
		_joinWay = joinWay;
		_nationId = nationId;
		_isCreate = true;
		
		InitPopup ();
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so this must run only once per instance: a second
	/// call would re-add the same type keys.
	/// </summary>
	public void InitPopup ()
	{
		if (_isCreate == true)
		{
			_selectLook = 0;
			_selectPattern = 0;
			_selectCOA = 0;
			_price = 0;
		}
		else
		{
			// Change mode starts from the agit's saved picks. A saved value of 0 makes FirstFocus
			// fall back to the first cell of that grid.
			_selectLook = Global.Instance._GameData._agit._data._colorsLook;
			_selectPattern = Global.Instance._GameData._agit._data._colorsPattern;
			_selectCOA = Global.Instance._GameData._agit._data._colorsCOA;
			
			// The price steps come from a comma-separated config value, with empty entries
			// dropped.
			string[] readValue = TableManager.GameConfig("GUILDCOLORS_CHANGEPRISE").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			
			// Once the change count reaches the list length, the price stays at the last entry.
			// With "0,500,1000", counts 0 and 1 cost 0 and 500, and count 2 or more costs 1000.
			if (Global.Instance._GameData._agit._data._colorsCnt >= readValue.Length)
				_price = int.Parse(readValue[readValue.Length - 1]);
			else
				_price = int.Parse(readValue[Global.Instance._GameData._agit._data._colorsCnt]);
		}
	
		// Adds one entry for every enum value from Look up to, but not including, Max.
		for(DesignAgitColors.Type i = DesignAgitColors.Type.Look; i < DesignAgitColors.Type.Max; i++)
		{
			_dataList.Add(i, TableManager.Instance.GetAgitColors(i));			
		}

		_scrollViewList.Add(DesignAgitColors.Type.Look,  transform.Find("LookChange").Find("ItemScrollView").GetComponent<UIScrollView>());
		_scrollViewList.Add(DesignAgitColors.Type.Pattern,  transform.Find("PatternChange").Find("ItemScrollView").GetComponent<UIScrollView>());
		_scrollViewList.Add(DesignAgitColors.Type.COA,  transform.Find("COAChange").Find("ItemScrollView").GetComponent<UIScrollView>());

		_guildMedal = transform.Find("Medal").Find("Count").GetComponent<UILabel>();
		_cost = transform.Find("Cost").Find("Count").GetComponent<UILabel>();

		GameObject objPrefab = ResManager.GetObject("Prefab/Object/","Prefab_GuildAgitEmblem");
		Transform trEmblemPosition = transform.Find("EmblemPosition");
		// Clears any earlier emblem under EmblemPosition so that only the fresh preview instance
		// remains.
		Util.RemoveChild(trEmblemPosition, true);
		_curEmblem = NGUITools.AddChild(trEmblemPosition.gameObject, objPrefab);
				
		InitList();
		UpdateMoneyInfo();
		UpdateGuildAgitEmblem();
		
		Invoke("FirstFocus", 0.2f);
	}

	/// <summary>
	/// For each type, picks that type's cell prefab, empties the grid and adds one cell per table
	/// row, then repositions the grid.
	/// </summary>
	void InitList()
	{
		GameObject objPer = null;
		UIScrollView sr = null;
		UIGrid grid = null;
		UISprite spr = null;
		UIButton button = null;
		GameObject obj = null;
		
		_objList.Clear();
		
		Dictionary<int, GameObject> objColorList = null;
		
		foreach(KeyValuePair<DesignAgitColors.Type, List<DesignAgitColors>> list in _dataList)
		{
			objColorList = new Dictionary<int, GameObject>();
			_objList.Add(list.Key, objColorList);
			
			if (list.Key == DesignAgitColors.Type.Look) 
				objPer = ResManager.GetObject("Prefab/Object/","Prefab_GuildAgitEmblemLook");
			else if(list.Key == DesignAgitColors.Type.Pattern)
				objPer = ResManager.GetObject("Prefab/Object/","Prefab_GuildAgitEmblemPattern");
			else if(list.Key == DesignAgitColors.Type.COA) 
				objPer = ResManager.GetObject("Prefab/Object/","Prefab_GuildAgitEmblemCOA");
			
			_scrollViewList.TryGetValue(list.Key, out sr);			
			grid = sr.transform.Find("Grid").GetComponent<UIGrid>();
			Util.RemoveChild(grid.transform, true);
			
			foreach(DesignAgitColors val in list.Value)
			{
				obj = NGUITools.AddChild(grid.gameObject, objPer);
				// Naming the cell after its id is what lets Select parse the id back and
				// FirstFocus find a cell by id.
				obj.name = val._id.ToString();
				spr = obj.transform.Find("Image").GetComponent<UISprite>();
				spr.atlas = ResManager.GetAtlas(val._folder, val._atlas);
				spr.spriteName = val._image;
				button = spr.gameObject.GetComponent<UIButton>();
				button.normalSprite = val._image;

				objColorList.Add(val._id, obj);
			}
			
			grid.Reposition();
			
			// Registers this popup's "Select" as the message for the grid's buttons.
			SceneDirector.BuildButtonMessage(grid.gameObject, this, "Select");
		}
	}

	/// <summary>
	/// For each type, an id of 0 picks the grid's first child, and any other id picks the child
	/// named with that id. Each choice goes through Select, so the markers and the preview match
	/// the starting picks. For example, in create mode all three ids are 0, so each grid starts on
	/// its first cell.
	/// </summary>
	void FirstFocus()
	{
		UIScrollView sr = null;
		UIButton button = null;
		
		_scrollViewList.TryGetValue(DesignAgitColors.Type.Look, out sr);
		if(_selectLook == 0)
			button = sr.transform.Find("Grid").transform.GetChild(0).Find("Image").GetComponent<UIButton>();
		else
			button = sr.transform.Find("Grid").Find(_selectLook.ToString()).Find("Image").GetComponent<UIButton>();
		Select(button);
		
		_scrollViewList.TryGetValue(DesignAgitColors.Type.Pattern, out sr);
		if(_selectPattern == 0)
			button = sr.transform.Find("Grid").transform.GetChild(0).Find("Image").GetComponent<UIButton>();
		else
			button = sr.transform.Find("Grid").Find(_selectPattern.ToString()).Find("Image").GetComponent<UIButton>();
		Select(button);
		
		_scrollViewList.TryGetValue(DesignAgitColors.Type.COA, out sr);
		if(_selectCOA == 0)
			button = sr.transform.Find("Grid").transform.GetChild(0).Find("Image").GetComponent<UIButton>();
		else
			button = sr.transform.Find("Grid").Find(_selectCOA.ToString()).Find("Image").GetComponent<UIButton>();
		Select(button);
	}

	/// <summary>
	/// N0 formatting adds group separators and no decimals, so 1500 shows as "1,500" under an
	/// English culture.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		if (_isCreate == true)
		{
			_guildMedal.text = string.Format("{0:N0}", 0);
			_cost.text = string.Format("{0:N0}", _price);
		}
		else
		{
			_guildMedal.text = string.Format("{0:N0}", Global.Instance._GameData._agit._dataGuild._accumMedal);
			_cost.text = string.Format("{0:N0}", _price);
		}
	}

	public void UpdateGuildAgitEmblem()
	{
		TableManager.Instance.UpdateGuildAgitEmblem(_curEmblem, _selectLook, _selectPattern, _selectCOA);
	}

	/// <summary>
	/// The button is a cell's "Image" child, and its parent's name is the color id. The table row
	/// for that id gives the type, so only that type's markers and selection field change.
	/// </summary>
	public void Select(UIButton btn)
	{
		if(btn.transform.parent == null)
			return;
		
		// int.Parse throws if the cell name is not a number. InitList always names cells after
		// their ids.
		int id = int.Parse(btn.transform.parent.name);
		
		DesignAgitColors data = TableManager.Instance.GetAgitColors(id);
		Dictionary<int, GameObject> dic = null;
		_objList.TryGetValue(data._type, out dic);
		
		foreach(KeyValuePair<int, GameObject> tempData in dic)
		{
			tempData.Value.transform.Find("Select").gameObject.SetActive(tempData.Key == id ? true : false);
		}
		
		if(data._type == DesignAgitColors.Type.Look) 
			_selectLook = id;
		else if(data._type == DesignAgitColors.Type.Pattern)
			_selectPattern = id;
		else if(data._type == DesignAgitColors.Type.COA)
			_selectCOA = id;
		
		UpdateGuildAgitEmblem();
	}


	/// <summary>
	/// Builds the request from a copy of the current agit data, so all other fields are sent
	/// unchanged and only the three color ids are replaced.
	/// </summary>
	public void OnChange()
	{
		WWWAgitColorsChange www = WebConnector.Instance.Add<WWWAgitColorsChange>();
		www._inputParam._data.Copy(Global.Instance._GameData._agit._data);
		www._inputParam._data._colorsLook = _selectLook;
		www._inputParam._data._colorsPattern = _selectPattern;
		www._inputParam._data._colorsCOA = _selectCOA;		
		www.Req();
	}
	
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals ("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);			
		}
		else if (btn.gameObject.name.Equals ("OK"))
		{
			if (_isCreate == true)
			{
				WWWCreateGuild www = WebConnector.Instance.Add<WWWCreateGuild>();
				www._inputParam._guildName = _guildName;
				www._inputParam._joinWay = _joinWay;
				www._inputParam._nationId = _nationId;				
				www._inputParam._colorsLook = _selectLook;
				www._inputParam._colorsPattern = _selectPattern;
				www._inputParam._colorsCOA = _selectCOA;
				www._reqButton = btn;
				www.Req();				
			}
			else
			{
				// While any saved part is still 0, the screen shows the table's first entries for
				// it. Picking exactly those first look, pattern and COA therefore counts as no
				// change.
				if (Global.Instance._GameData._agit._data._colorsLook == 0 || Global.Instance._GameData._agit._data._colorsPattern == 0 || Global.Instance._GameData._agit._data._colorsCOA == 0)
				{
					if (TableManager.Instance.GetFirstAgitColorsLook() == _selectLook && TableManager.Instance.GetFirstAgitColorsPattern() == _selectPattern && TableManager.Instance.GetFirstAgitColorsCOA() == _selectCOA)
					{
						InstanceMsg.Instance.AddMsg(53728, InstanceMsg.Position.Top, 1f);
						return;
					}
				}
				
				// Picks identical to the saved ones show the same message and send nothing.
				if (Global.Instance._GameData._agit._data._colorsLook == _selectLook && Global.Instance._GameData._agit._data._colorsPattern == _selectPattern && Global.Instance._GameData._agit._data._colorsCOA == _selectCOA)
				{
					InstanceMsg.Instance.AddMsg(53728, InstanceMsg.Position.Top, 1f);
					return;
				}
				
				// A real change is confirmed through PopupBuySell at the price chosen in
				// InitPopup.
				PopupBuySell pop = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
				pop.InitPopup(PopupBuySell.eType.GuildAgitEmblemChange, _price, 207);
			}
		}
	}
}
