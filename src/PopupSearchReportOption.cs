/*
 * Edits search-report filters and checkboxes in local fields and writes them back only when OK is
 * pressed; Close discards the edits. InitPopup loads three 8-bit masks and one 6-bit mask from the
 * search report data manager and five flags from Option, caches the filter buttons, and paints
 * them. In Message, the group comes from the button's grandparent name and the bit from the digit
 * in the button name. An Enable method flips the bit and the matching Update method repaints. In
 * the three 8-bit masks, bit 0 is an "all" flag kept in step with bits 1 to 7; the supplier mask
 * has six independent bits.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReportOption : PopupBase
{
	/// <summary>
	/// Bitmasks: for greeting, catch and dungeon, bit 0 means all and bits 1 to 7 are single
	/// choices; supplier uses bits 0 to 5.
	/// </summary>
	private int					_greetingFilter;
	private int					_catchFilter;
	private int					_dungeonOccupyCancelFilter;
	private int					_supplierOccupyCancelFilter;
	
	private bool				_checkCampReport;

	private bool				_checkGreetingIntimacy;
	private bool				_checkCatchMonsterIntimacy;
	private bool				_checkDungeonOccupyCancelFortress;
	private bool				_checkDungeonOccupyCancelSpecial;

	
	/// <summary>
	/// Keyed by bit index, 0 to 7 (supplier 0 to 5). InitPopup fills these with Add, so a second
	/// InitPopup on the same instance throws on duplicate keys.
	/// </summary>
	private Dictionary<int, UIButton> _greetingFilterList = new Dictionary<int, UIButton>();
	private Dictionary<int, UIButton> _catchFilterList = new Dictionary<int, UIButton>();
	private Dictionary<int, UIButton> _dungeonFilterList = new Dictionary<int, UIButton>();
	private Dictionary<int, UIButton> _supplierFilterList = new Dictionary<int, UIButton>();


	/// <summary>
	/// Each CheckOn object is shown exactly while its matching flag is true.
	/// </summary>
	private GameObject			_checkGreetingIntimacyObj;
	private GameObject			_checkCatchMonsterIntimacyObj;
	private GameObject			_checkDungeonOccupyCancelFortressObj;
	private GameObject			_checkDungeonOccupyCancelSpecialObj;

	private GameObject			_checkCampReportObj;

	
	public void InitPopup()
	{
		_greetingFilter 			= Global.Instance._searchReportDataManager.LoadGreetingFilter();
		_catchFilter 				= Global.Instance._searchReportDataManager.LoadCatchFilter();
		_dungeonOccupyCancelFilter 	= Global.Instance._searchReportDataManager.LoadDungeonOccupyCancelFilter();
		_supplierOccupyCancelFilter = Global.Instance._searchReportDataManager.LoadSupplierOccupyCancelFilter();

		// Stored options read as true only when equal to 1.
		_checkCampReport = Option.GetOption(Option.OptionType.CheckCampReport, 0) == 1 ? true : false;

		_checkGreetingIntimacy = Option.GetOption(Option.OptionType.CheckGreetingIntimacy, 0) == 1 ? true : false;
		_checkCatchMonsterIntimacy = Option.GetOption(Option.OptionType.CheckCatchMonsterIntimacy, 0) == 1 ? true : false;
		_checkDungeonOccupyCancelFortress = Option.GetOption(Option.OptionType.CheckDungeonOccupyCancelFortress, 0) == 1 ? true : false;
		_checkDungeonOccupyCancelSpecial = Option.GetOption(Option.OptionType.CheckDungeonOccupyCancelSpecial, 0) == 1 ? true : false;


		// Button1 to Button8 map to keys 0 to 7, so Button1 is the "all" bit.
		Transform trans = base.transform.Find("GreetingOption").Find("Filter1");
		for(int i=1; i<=8; i++)
			_greetingFilterList.Add(i-1, trans.Find("Button"+i).GetComponent<UIButton>());

		trans = base.transform.Find("SkipBattleOption").Find("Filter1");
		for(int i=1; i<=8; i++)
			_catchFilterList.Add(i-1, trans.Find("Button"+i).GetComponent<UIButton>());


		trans = base.transform.Find("DungeonOption").Find("Filter1");
		for(int i=1; i<=8; i++)
			_dungeonFilterList.Add(i-1, trans.Find("Button"+i).GetComponent<UIButton>());
		
		trans = base.transform.Find("SupplierOption").Find("Filter1");
		for(int i=1; i<=6; i++)
			_supplierFilterList.Add(i-1, trans.Find("Button"+i).GetComponent<UIButton>());


		_checkGreetingIntimacyObj = base.transform.Find("GreetingOption").Find("Check").Find("CheckOn").gameObject;
		_checkGreetingIntimacyObj.SetActive(_checkGreetingIntimacy);

		_checkCatchMonsterIntimacyObj = base.transform.Find("SkipBattleOption").Find("Check").Find("CheckOn").gameObject;
		_checkCatchMonsterIntimacyObj.SetActive(_checkCatchMonsterIntimacy);

		_checkDungeonOccupyCancelFortressObj = base.transform.Find("DungeonOption").Find("Check1").Find("CheckOn").gameObject;
		_checkDungeonOccupyCancelFortressObj.SetActive(_checkDungeonOccupyCancelFortress);
		
		_checkDungeonOccupyCancelSpecialObj = base.transform.Find("DungeonOption").Find("Check2").Find("CheckOn").gameObject;
		_checkDungeonOccupyCancelSpecialObj.SetActive(_checkDungeonOccupyCancelSpecial);


		// The Check2 row is hidden when the table reports no special dungeon; its flag is still
		// loaded and saved.
		base.transform.Find("DungeonOption").Find("Check2").gameObject.SetActive(TableManager.Instance._existSpecialDungeon);

		_checkCampReportObj = base.transform.Find("CampOption").Find("Check").Find("CheckOn").gameObject;
		_checkCampReportObj.SetActive(_checkCampReport);

		
		// Painting must follow the caching above, because the Update methods index the
		// dictionaries.
		UpdateGreetingFilterButtons();
		UpdateCatchFilterButtons();
		UpdateDungeonFilterButtons();
		UpdateSupplierFilterButtons();
	}

	/// <summary>
	/// A zero mask paints all eight gray; otherwise button i is blue when bit i is set, so mask 6
	/// (binary 110) lights Button2 and Button3.
	/// </summary>
	void UpdateGreetingFilterButtons()
	{
		for(int i=0; i<8; i++)
		{
			if(_greetingFilter == 0)
			{
				_greetingFilterList[i].normalSprite = "bigbt01-gray";
			}
			else
			{
				if((_greetingFilter & 1<<i) > 0)
					_greetingFilterList[i].normalSprite = "bigbt01-blue";
				else
					_greetingFilterList[i].normalSprite = "bigbt01-gray";
			}
		}
	}

	/// <summary>
	/// Same painting rule as the greeting buttons, applied to the catch mask.
	/// </summary>
	void UpdateCatchFilterButtons()
	{
		for(int i=0; i<8; i++)
		{
			if(_catchFilter == 0)
			{
				_catchFilterList[i].normalSprite = "bigbt01-gray";
			}
			else
			{
				if((_catchFilter & 1<<i) > 0)
					_catchFilterList[i].normalSprite = "bigbt01-blue";
				else
					_catchFilterList[i].normalSprite = "bigbt01-gray";
			}
		}
	}

	/// <summary>
	/// Same painting rule, applied to the dungeon mask.
	/// </summary>
	void UpdateDungeonFilterButtons()
	{
		for(int i=0; i<8; i++)
		{
			if(_dungeonOccupyCancelFilter == 0)
			{
				_dungeonFilterList[i].normalSprite = "bigbt01-gray";
			}
			else
			{
				if((_dungeonOccupyCancelFilter & 1<<i) > 0)
					_dungeonFilterList[i].normalSprite = "bigbt01-blue";
				else
					_dungeonFilterList[i].normalSprite = "bigbt01-gray";
			}
		}
	}

	/// <summary>
	/// Six buttons with no special zero case: each is blue when its bit is set.
	/// </summary>
	void UpdateSupplierFilterButtons()
	{
		for(int i=0; i<6; i++)
		{
			if((_supplierOccupyCancelFilter & 1<<i) > 0)
				_supplierFilterList[i].normalSprite = "bigbt01-blue";
			else
				_supplierFilterList[i].normalSprite = "bigbt01-gray";
		}
	}


	/// <summary>
	/// Type 0 toggles everything: a set bit 0 clears the mask to 0, otherwise bits 0 to 7 are set
	/// (255). Other types clear bit 0 and flip their own bit; bit 0 comes back once bits 1 to 7 are
	/// all set. From 255, clicking Button3 (type 2) gives 250, and clicking it again gives 254,
	/// then 255.
	/// </summary>
	void EnableGreetingFilter(int type)
	{
		// Types above 7 have no bit in this mask and are ignored.
		if(type > 7)	return;

		if(type == 0)
		{
			if((_greetingFilter & 1) > 0)
			{
				_greetingFilter = 0;
			}
			else
			{
				for(int i=0; i<=7; i++)
					_greetingFilter = _greetingFilter | 1<<i;
			}
			
			return;
		}

		_greetingFilter = _greetingFilter & ~1;

		if((_greetingFilter & 1<<type) > 0)
		{
			_greetingFilter = _greetingFilter ^ 1<<type;

			if((_greetingFilter & 1) > 0)
				_greetingFilter = _greetingFilter ^ 1;
		}
		else
		{
			_greetingFilter = _greetingFilter | 1<<type;
		}

		// total is 254, bits 1 to 7, the value at which every single choice is selected.
		int total = 0;
		for(int i=1; i<=7; i++)
			total = total | 1<<i;

		if(total == _greetingFilter)
			_greetingFilter = _greetingFilter ^ 1;
	}

	/// <summary>
	/// Same "all"-bit rules as EnableGreetingFilter, applied to _catchFilter.
	/// </summary>
	void EnableCatchFilter(int type)
	{
		if(type > 7)	return;
		
		if(type == 0)
		{
			if((_catchFilter & 1) > 0)
			{
				_catchFilter = 0;
			}
			else
			{
				for(int i=0; i<=7; i++)
					_catchFilter = _catchFilter | 1<<i;
			}
			
			return;
		}
		
		_catchFilter = _catchFilter & ~1;
		
		if((_catchFilter & 1<<type) > 0)
		{
			_catchFilter = _catchFilter ^ 1<<type;
			
			if((_catchFilter & 1) > 0)
				_catchFilter = _catchFilter ^ 1;
		}
		else
		{
			_catchFilter = _catchFilter | 1<<type;
		}
		
		int total = 0;
		for(int i=1; i<=7; i++)
			total = total | 1<<i;
		
		if(total == _catchFilter)
			_catchFilter = _catchFilter ^ 1;
	}

	/// <summary>
	/// Same "all"-bit rules as EnableGreetingFilter, applied to _dungeonOccupyCancelFilter.
	/// </summary>
	void EnableDungeonOccupyCancelFilter(int type)
	{
		if(type > 7)	return;
		
		if(type == 0)
		{
			if((_dungeonOccupyCancelFilter & 1) > 0)
			{
				_dungeonOccupyCancelFilter = 0;
			}
			else
			{
				for(int i=0; i<=7; i++)
					_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter | 1<<i;
			}
			
			return;
		}
		
		_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter & ~1;
		
		if((_dungeonOccupyCancelFilter & 1<<type) > 0)
		{
			_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter ^ 1<<type;
			
			if((_dungeonOccupyCancelFilter & 1) > 0)
				_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter ^ 1;
		}
		else
		{
			_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter | 1<<type;
		}
		
		int total = 0;
		for(int i=1; i<=7; i++)
			total = total | 1<<i;
		
		if(total == _dungeonOccupyCancelFilter)
			_dungeonOccupyCancelFilter = _dungeonOccupyCancelFilter ^ 1;
	}

	/// <summary>
	/// A plain toggle of bit type with no "all" bit: from 0, type 2 gives 4, and a second call
	/// gives 0 again.
	/// </summary>
	void EnableSupplierOccupyCancelFilter(int type)
	{
		// Button7 and Button8 would give types 6 and 7, which fall outside the six supplier bits
		// and are ignored.
		if(type > 5)	return;
		
		if((_supplierOccupyCancelFilter & 1<<type) > 0)
			_supplierOccupyCancelFilter = _supplierOccupyCancelFilter ^ 1<<type;
		else
			_supplierOccupyCancelFilter = _supplierOccupyCancelFilter | 1<<type;
	}


	/// <summary>
	/// Close leaves every saved value untouched; only OK persists the masks and flags.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK"))
		{
			Global.Instance._searchReportDataManager.SaveGreetingFilter(_greetingFilter);
			Global.Instance._searchReportDataManager.SaveCatchFilter(_catchFilter);
			Global.Instance._searchReportDataManager.SaveDungeonOccupyCancelFilter(_dungeonOccupyCancelFilter);
			Global.Instance._searchReportDataManager.SaveSupplierOccupyCancelFilter(_supplierOccupyCancelFilter);

			// Flags are stored as 1 or 0, matching the "== 1" reads in InitPopup.
			Option.SetOption(Option.OptionType.CheckGreetingIntimacy, _checkGreetingIntimacy ==  true ? 1 : 0);
			Option.SetOption(Option.OptionType.CheckCatchMonsterIntimacy, _checkCatchMonsterIntimacy ==  true ? 1 : 0);
			Option.SetOption(Option.OptionType.CheckDungeonOccupyCancelFortress, _checkDungeonOccupyCancelFortress ==  true ? 1 : 0);
			Option.SetOption(Option.OptionType.CheckDungeonOccupyCancelSpecial, _checkDungeonOccupyCancelSpecial ==  true ? 1 : 0);
			
			Option.SetOption(Option.OptionType.CheckCampReport, _checkCampReport ==  true ? 1 : 0);
			// The camp flag is also pushed into live game data so it takes effect without
			// rereading options.
			Global.Instance._GameData._isCheckCampReport = _checkCampReport;

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Button1"))
		{
			// Character 6 of the name is the digit, so "Button3" gives 3 and bit 2. The group is
			// named by the grandparent, since each button sits under a Filter1 node inside its
			// option group.
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;

			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button2"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button3"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button4"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button5"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button6"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button7"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("Button8"))
		{
			int filter = int.Parse(btn.gameObject.name.Substring(6, 1));
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				EnableGreetingFilter(filter-1);
				UpdateGreetingFilterButtons();
			}
			else if(type.Equals("SkipBattleOption"))
			{
				EnableCatchFilter(filter-1);
				UpdateCatchFilterButtons();
			}
			else if(type.Equals("DungeonOption"))
			{
				EnableDungeonOccupyCancelFilter(filter-1);
				UpdateDungeonFilterButtons();
			}
			else if(type.Equals("SupplierOption"))
			{
				EnableSupplierOccupyCancelFilter(filter-1);
				UpdateSupplierFilterButtons();
			}
		}
		else if(btn.gameObject.name.Equals("CheckBox"))
		{
			// Checkboxes sit under a Check node, so the grandparent names the option group as with
			// the filter buttons.
			string type = btn.transform.parent.parent.name;
			
			if(type.Equals("GreetingOption"))
			{
				_checkGreetingIntimacy = !_checkGreetingIntimacy;
				_checkGreetingIntimacyObj.SetActive(_checkGreetingIntimacy);
			}
			else if(type.Equals("SkipBattleOption"))
			{
				_checkCatchMonsterIntimacy = !_checkCatchMonsterIntimacy;
				_checkCatchMonsterIntimacyObj.SetActive(_checkCatchMonsterIntimacy);
			}
			else if(type.Equals("DungeonOption"))
			{
				// Character 5 of the parent name picks the row, so "Check2" gives 2 and toggles
				// the special-dungeon flag.
				int filter = int.Parse(btn.transform.parent.name.Substring(5, 1));
				
				if(filter == 1)
				{
					_checkDungeonOccupyCancelFortress = !_checkDungeonOccupyCancelFortress;
					_checkDungeonOccupyCancelFortressObj.SetActive(_checkDungeonOccupyCancelFortress);
				}
				else if(filter == 2)
				{
					_checkDungeonOccupyCancelSpecial = !_checkDungeonOccupyCancelSpecial;
					_checkDungeonOccupyCancelSpecialObj.SetActive(_checkDungeonOccupyCancelSpecial);
				}
			}
			else if(type.Equals("CampOption"))
			{
				_checkCampReport = !_checkCampReport;
				_checkCampReportObj.SetActive(_checkCampReport);
			}
		}
	}
}
