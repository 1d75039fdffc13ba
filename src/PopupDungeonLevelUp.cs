/*
 * Shows a dungeon's level, its four stats (size, style, resource, relic) and the cost of the next
 * level, and sends the level-up request. InitPopup stores the dungeon index and the cost checker,
 * then calls UpdateInformation. UpdateInformation re-reads the dungeon from the inventory each
 * time, so it can be called again to refresh. When no extend row exists for the next level, the
 * cost and level-up panels are swapped for the max-level panel. The LevelUp button rechecks the
 * cost and level bounds before sending the request.
 */
using UnityEngine;

public class PopupDungeonLevelUp : PopupBase {
	
	/// <summary>
	/// Inventory index of the dungeon; every handler looks the dungeon up again with it rather than
	/// caching it.
	/// </summary>
	private long _dungeonIdx;
	/// <summary>
	/// Cost checker under Cost/ConsumeCondition, set up by UpdateInformation and queried before a
	/// level-up.
	/// </summary>
	CheckConsumeDungeonLevelUp _checkConsumeScript;
	bool		_isMaxLevelUp = true;
	
	//-------------------------------------------------------------------------------
	// load components
	
	private string _formatLevel = string.Empty;
	
	/// <summary>
	/// Must be called before any button is used, since Message depends on the fields set here.
	/// </summary>
	public void InitPopup(long dungeonIdx)
	{		
		_dungeonIdx = dungeonIdx;
		_checkConsumeScript = base.transform.Find ("Cost").Find("ConsumeCondition").GetComponent<CheckConsumeDungeonLevelUp> ();
		
		UpdateInformation();
	}
	
	public void UpdateInformation()
	{
		Dungeon refDungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
		DesignDungeon designDungeon = refDungeon.GetDesignDungeon();
		DesignDungeonGrade designDungeonGrade = designDungeon.GetDesignDungeonGrade();
		
		UISprite uiSprite = null;
		UILabel label = null;
		uiSprite = base.transform.Find ("DungeonIcon").GetComponent<UISprite>();
		designDungeon.SetDungeonIcon(uiSprite, null);
		designDungeon.AddFallenEvent(uiSprite.gameObject);
		label = base.transform.Find ("Name").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeon._name);
		label = base.transform.Find ("Level").GetComponent<UILabel>();
		// The label's design-time text is kept as the format on the first call, because the next
		// line overwrites it; later refreshes reuse the saved format.
		if (string.IsNullOrEmpty (_formatLevel)) {
			_formatLevel = label.text;
		}
		// Fills the placeholders {0} and {1} with the current extend and the grade's maximum
		// extend, for example 2 and 5.
		label.text = string.Format(_formatLevel, refDungeon._extend.ToString(), designDungeonGrade._maxExtend);
		label = base.transform.Find ("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeonGrade._name);
		//----
		label = base.transform.Find ("Type").GetComponent<UILabel>();
		label.text = designDungeon._dungeonType.ToString();
		uiSprite = base.transform.Find ("Attribute").Find ("Icon").GetComponent<UISprite>();
		uiSprite.spriteName = designDungeon.GetAttributeSpriteName();
		//--
		StarGauge starGauge = base.transform.Find ("Size").Find ("Gauge").GetComponent<StarGauge>();
		// Each gauge gets the current extend, the maximum extend, the stat's base value and its
		// growth per level.
		starGauge.SetGauge(DesignDungeonStat.StatType.Size, refDungeon._extend, designDungeonGrade._maxExtend, designDungeon._size, designDungeon._growSize);
		starGauge = base.transform.Find ("Style").Find ("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Style, refDungeon._extend, designDungeonGrade._maxExtend, designDungeon._style, designDungeon._growStyle);
		starGauge = base.transform.Find ("Resource").Find ("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Resource, refDungeon._extend, designDungeonGrade._maxExtend, designDungeon._resource, designDungeon._growResource);
		starGauge = base.transform.Find ("Relic").Find ("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Relic, refDungeon._extend, designDungeonGrade._maxExtend, designDungeon._relic, designDungeon._growRelic);
		
		//-- 설명
		Transform t = base.transform.Find ("Resource");
		
		t = base.transform.Find ("LevelUPInfo");
		
		label = t.Find ("Cur").Find ("Size").GetComponent<UILabel>();
		label.text = refDungeon.GetSize().ToString();
		label = t.Find ("Cur").Find ("Style").GetComponent<UILabel>();
		label.text = refDungeon.GetStyle().ToString();
		label = t.Find ("Cur").Find ("Resource").GetComponent<UILabel>();
		label.text = refDungeon.GetResource().ToString();
		label = t.Find ("Cur").Find ("Relic").GetComponent<UILabel>();
		label.text = refDungeon.GetRelic().ToString();
		
		
		label = t.Find ("Glow").Find ("Size").GetComponent<UILabel>();
		// Growth per level is shown with a plus sign, for example "+3".
		label.text = string.Format("+{0}", designDungeon._growSize);
		label = t.Find ("Glow").Find ("Style").GetComponent<UILabel>();
		label.text = string.Format("+{0}", designDungeon._growStyle);
		label = t.Find ("Glow").Find ("Resource").GetComponent<UILabel>();
		label.text = string.Format("+{0}", designDungeon._growResource);
		label = t.Find ("Glow").Find ("Relic").GetComponent<UILabel>();
		label.text = string.Format("+{0}", designDungeon._growRelic);
		
		if (refDungeon._extend + 1 >= designDungeonGrade._maxExtend) {
			_isMaxLevelUp = true;
		}
		
		if (_isMaxLevelUp) {
			label = t.Find ("Next").Find ("Size").GetComponent<UILabel>();
			// Next value is the current stat plus one level of growth: a size of 12 with growth 3
			// shows 15.
			label.text = (refDungeon.GetSize() + designDungeon._growSize).ToString();
			label = t.Find ("Next").Find ("Style").GetComponent<UILabel>();
			label.text = (refDungeon.GetStyle() + designDungeon._growStyle).ToString();
			label = t.Find ("Next").Find ("Resource").GetComponent<UILabel>();
			label.text = (refDungeon.GetResource() + designDungeon._growResource).ToString();
			label = t.Find ("Next").Find ("Relic").GetComponent<UILabel>();
			label.text = (refDungeon.GetRelic() + designDungeon._growRelic).ToString();
		} else {
			label = t.Find ("Next").Find ("Size").GetComponent<UILabel>();
			label.text = ((refDungeon._extend + 1) * designDungeon._growSize).ToString();
			label = t.Find ("Next").Find ("Style").GetComponent<UILabel>();
			label.text = ((refDungeon._extend + 1) * designDungeon._growStyle).ToString();
			label = t.Find ("Next").Find ("Resource").GetComponent<UILabel>();
			label.text = ((refDungeon._extend + 1) * designDungeon._growResource).ToString();
			label = t.Find ("Next").Find ("Relic").GetComponent<UILabel>();
			label.text = ((refDungeon._extend + 1) * designDungeon._growRelic).ToString();
		}
		
		//--
		DesignDungeonExtend checkExtend = designDungeon.GetDesignDungeonExtend(refDungeon._extend + 1);
		
		if(checkExtend != null)
		{
			// Passes this popup to the checker along with the next level's extend row.
			_checkConsumeScript.init(checkExtend, this);
		}
		else
		{
			// No row for the next level means the dungeon is at the top: the cost and level-up
			// info are hidden and the current stats are shown in the max-level panel.
			base.transform.Find ("LevelUPInfo").gameObject.SetActive(false);
			base.transform.Find ("Cost").gameObject.SetActive(false);
			
			base.transform.Find ("MaxLevel").gameObject.SetActive(true);
			t = base.transform.Find ("MaxLevelUPInfo");
			
			label = t.Find ("Cur").Find ("Size").GetComponent<UILabel>();
			label.text = refDungeon.GetSize().ToString();
			label = t.Find ("Cur").Find ("Style").GetComponent<UILabel>();
			label.text = refDungeon.GetStyle().ToString();
			label = t.Find ("Cur").Find ("Resource").GetComponent<UILabel>();
			label.text = refDungeon.GetResource().ToString();
			label = t.Find ("Cur").Find ("Relic").GetComponent<UILabel>();
			label.text = refDungeon.GetRelic().ToString();
			
			t.gameObject.SetActive(true);
		}
	}
	
	//-------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------
	//-- Message
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("LevelUp"))//Tutorial_Btn
		{
			// The cost must be fully met first; any other result shows a message and stops.
			CheckConsume.eResult checkResult = _checkConsumeScript.check();
			if(checkResult != CheckConsume.eResult.result_Completed){
				InstanceMsg.Instance.AddMsg (TableManager.String(53503), InstanceMsg.Position.Center);
				return;
			}
			
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
			DesignDungeon designDungeon = dungeon.GetDesignDungeon();
			DesignDungeonGrade designDungeonGrade = designDungeon.GetDesignDungeonGrade();
			DesignDungeonExtend designDungeonExtend = designDungeon.GetDesignDungeonExtend(dungeon._extend+1);
			
			// The level is rechecked against the grade's maximum and the next extend row before
			// any request is sent.
			if(dungeon._extend >= designDungeonGrade._maxExtend)
			{
				InstanceMsg.Instance.AddMsg (TableManager.String(53514), InstanceMsg.Position.Center);
			}
			else if(designDungeonExtend == null)
			{
				InstanceMsg.Instance.AddMsg ("Abnormal Extend!!!", InstanceMsg.Position.Center);
			}
			else
			{
				WWWExtendDungeon wwwExtendDungeon = WebConnector.Instance.Add<WWWExtendDungeon>();
				wwwExtendDungeon._inputParam._dungeonIdx = dungeon._idx;
				wwwExtendDungeon._inputParam._dungeonId = dungeon._dungeonId;
				// The button is handed to the request along with the dungeon's index and id.
				wwwExtendDungeon._reqButton = btn;
				wwwExtendDungeon.Req();
			}
		}
		else if (btn.gameObject.name.Equals("LevelUpInfo")) {
			Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
			DesignDungeon designTable = dungeon.GetDesignDungeon();
			PopupBookDungeonLevelUp popup = PopupManager.Instance.Show<PopupBookDungeonLevelUp>(PopupManager.PopupType.BookDungeonLevelUp, Define.PopupAnimation.Open);
			// Opens the level-up guide for the dungeon's design index.
			popup.InitPopup(designTable._index);
		}
	}
}
