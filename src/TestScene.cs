/*
 * Debug scene for trying out popups and load stress. InitScene wires the buttons under _root to
 * Message, prepares the director, sound, common language and table data, then loads every table in
 * a coroutine, one per frame. TableLoadEnd finishes the load, seeds one dungeon and one character,
 * and sets _tableLoad. Message then opens a popup with fixed sample data for each button name. Two
 * buttons start stress coroutines: one reloads all tables repeatedly, the other spawns many spine
 * objects; both hold _tableLoad false while they run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class TestScene : SceneBase
{
	/// <summary>
	/// Gates Message. It is false until the first load ends and again during each stress test, so
	/// button clicks are ignored at those times.
	/// </summary>
	private bool	_tableLoad;
	/// <summary>
	/// Iteration counts for LoadTableTest and LoadSpineTest. Each iteration spans at least one
	/// frame, so 10000 spine objects take 10000 frames or more.
	/// </summary>
	private int		_tableLoadTestCount = 100;
	private int		_spineLoadTestCount = 10000;

	public override void InitScene()
	{
		InitSceneStart();
		// Routes button clicks under _root to Message, which tells the buttons apart by their
		// GameObject name.
		SceneDirector.BuildButtonMessage(_root, this, "Message");
		
		SceneDirector.Instance.InitSceneDirector();
		
		SoundManager.Instance.LoadSound();
		{
			TableManager.Instance.LoadCommonLanguage();
		}
		
		TableManager.Instance.InitData();
		StartCoroutine(LoadTable());
		
		InitSceneEnd();
	}
	
	/// <summary>
	/// Each delegate returns a coroutine. yield return StartCoroutine waits for that table to
	/// finish before the next one starts, with an extra end-of-frame wait between tables.
	/// </summary>
	private IEnumerator LoadTable()
	{
		List<TableManager.TableLoadDelegate> tableLoadList = TableManager.Instance.GetTableLoadList();
		foreach (TableManager.TableLoadDelegate del in tableLoadList)
		{
			yield return StartCoroutine(del());
			yield return new WaitForEndOfFrame();
		}
		
		// TableLoadEnd is called by name 0.1 s after the last table is loaded.
		Invoke("TableLoadEnd", 0.1f);
		yield return null;
	}
	
	private void TableLoadEnd()
	{
		TableManager.Instance.TableLoadEnd();

		// The sample dungeon and character are added after Global.Instance.Init(), so they go into
		// the inventory as it stands after that call.
		Global.Instance.Init();

		Dungeon dungeon = new Dungeon();
		dungeon._idx = 1;
		dungeon._dungeonId = 10;
		dungeon._extend = 1;
		Global.Instance.GetInventory().SetDungeon(dungeon);
		
		Character character = new Character();
		character._idx = 1;
		character._designId = 1;
		character._grade = 2;
		character._level = 10;
		Global.Instance.GetInventory().AddCharacter(character);
		
		_tableLoad = true;
		
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "Complete TestScene!!");
	}
	
	public override void EnterScene()
	{		
		EnterSceneStart();

		EnterSceneEnd();
	}

	void	Message(UIButton btn)
	{
		// Clicks that arrive before loading ends, or during a stress test, are dropped silently.
		if (!_tableLoad)
			return ;
		
		if (btn.gameObject.name.Equals("RankUp"))
		{
			// Setting previous and current points, here 1 then 100, gives RankChange a rise to
			// show. RankDown swaps the two values to show a drop.
			Global.Instance._GameData._prevRankPoint = 1;
			Global.Instance._GameData._curRankPoint = 100;
			
			PopupRankUp	rarkUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp);
			rarkUp.RankChange();
		}
		else if (btn.gameObject.name.Equals("RankDown"))
		{
			Global.Instance._GameData._prevRankPoint = 100;
			Global.Instance._GameData._curRankPoint = 1;
			
			PopupRankUp	rarkUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp);
			rarkUp.RankChange();
		}
		else if (btn.gameObject.name.Equals("HonorUp"))
		{
			Global.Instance._GameData._prevHonorPoint = 1;
			Global.Instance._GameData._honorPoint = 1000;
			
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
		}
		else if (btn.gameObject.name.Equals("HonorDown"))
		{
			Global.Instance._GameData._prevHonorPoint = 1000;
			Global.Instance._GameData._honorPoint = 1;
			
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
		}
		else if (btn.gameObject.name.Equals("DungeonAttacked"))
		{
			PopupFXDungeonEventAttacked popup = PopupManager.Instance.Show<PopupFXDungeonEventAttacked>(PopupManager.PopupType.FX_DungeonEvent_Attacked, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (btn.gameObject.name.Equals("DungeonCollapse"))
		{
			PopupFXDungeonEventCollapse popup = PopupManager.Instance.Show<PopupFXDungeonEventCollapse>(PopupManager.PopupType.FX_DungeonEvent_Collapse, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (btn.gameObject.name.Equals("DungeonStrike"))
		{
			PopupFXDungeonEventStrike popup = PopupManager.Instance.Show<PopupFXDungeonEventStrike>(PopupManager.PopupType.FX_DungeonEvent_Strike, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (btn.gameObject.name.Equals("CharacterPromotion"))
		{
			PopupLevelUp popup = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
			popup.CharacterPromotion(1);
		}
		else if (btn.gameObject.name.Equals("IndustryComplete"))
		{
			PopupFXIndustryComplete popup = PopupManager.Instance.Show<PopupFXIndustryComplete>(PopupManager.PopupType.FX_Industry_Complete);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("ItemCrafting"))
		{
			PopupFXItemCrafting popup = PopupManager.Instance.Show<PopupFXItemCrafting>(PopupManager.PopupType.FX_Item_Crafting);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("ScrollCrafting"))
		{
			PopupFXScrollCrafting popup = PopupManager.Instance.Show<PopupFXScrollCrafting>(PopupManager.PopupType.FX_Scroll_Crafting);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("MailGetAll"))
		{
			List<Item> itemList = new List<Item>();
			// Builds 185 items with design ids 2 to 186 (i = 0 gives 2, i = 184 gives 186), each
			// with count 3 and the same idx of 1.
			for (int i = 0 ; i < 185 ; ++i)
			{
				Item item = new Item();
				item._idx = 1;
				item._designId = 2 + i;
				item._count = 3;
				item._isCondition = false;
				item._isNew = false;
				item._isRumor = false;
				itemList.Add(item);
			}
			PopupMailGetAll popup = PopupManager.Instance.Show<PopupMailGetAll>(PopupManager.PopupType.MailGetAll);
			popup.InitPopup(itemList, 1, 2, 3, 4);
		}
		else if (btn.gameObject.name.Equals("CharacterGacha"))
		{
			List<BaseObject> characterList = new List<BaseObject>();
			// Creates characters with idx 5 to 8. They are added to the inventory and shown, so
			// every click adds another four with the same indices.
			for (int i = 5; i <= 8; ++i)
			{
				Character character = new Character();
				character._idx = i;
				character._designId = 1;
				character._grade = 3;
				character._level = 1;
				character._enchantLevel = 2;
				character._isNew = true;
				Global.Instance.GetInventory().AddCharacter(character);
				characterList.Add(character);
			}
			PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
			popup.InitPopup(characterList);
		}
		else if (btn.gameObject.name.Equals("NoticeMsg"))
		{
			NoticeInfo notice = new NoticeInfo();
			notice._idx = 1;
			notice._msg = TableManager.String(500037);
			notice._strStartTime = "1970-01-01";
			notice._strEndTime = "2070-01-01";
			NoticeMsg.Instance.AddNotice(notice);
		}
		else if (btn.gameObject.name.Equals("LoadXmlTest"))
		{
			StartCoroutine(LoadTableTest());
		}
		else if (btn.gameObject.name.Equals("LoadSpineTest"))
		{
			StartCoroutine(LoadSpineTest());			
		}
		else if (btn.gameObject.name.Equals("ScenarioTest"))
		{
			UIInput input = _root.transform.Find("ScenarioInput").GetComponent<UIInput>();
			// int.Parse throws FormatException when the input is empty or not a whole number, and
			// this method does not catch it.
			int scenarioID = int.Parse(input.value);
			Scenario.CheckScenario(scenarioID);
		}
		
	}
	
	/// <summary>
	/// Reloads every table from a fresh InitData each iteration and logs the running count, so the
	/// log shows how far the test got if a load fails.
	/// </summary>
	private IEnumerator	LoadTableTest()
	{
		_tableLoad = false;
		for (int i = 0 ; i < _tableLoadTestCount ; ++i)
		{
			TableManager.Instance.InitData();
			
			yield return new WaitForEndOfFrame();
			
			List<TableManager.TableLoadDelegate> tableLoadList = TableManager.Instance.GetTableLoadList();
			
			foreach (TableManager.TableLoadDelegate del in tableLoadList)
			{
				yield return StartCoroutine(del());
				yield return new WaitForEndOfFrame();
			}
			
			TableManager.Instance.TableLoadEnd();
			Debug.Log("Test TableLoad Success Count " + (i + 1));
		}
		
		_tableLoad = true;
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "End LoadTableTest Count " + _tableLoadTestCount);
	}

	private	IEnumerator LoadSpineTest()
	{
		_tableLoad = false;		

		GameObject spineRoot = NGUITools.AddChild(_root);
		GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(118);
		// Every spawned object uses the same character row, looked up once before the loop.
		for (int i = 0 ; i < _spineLoadTestCount ; ++i)
		{
			GameObject spineObj = NGUITools.AddChild(spineRoot, prefab);
			// The position cycles through ten spots on a diagonal: i = 13 gives (150, 150), and i
			// = 23 gives the same spot.
			spineObj.transform.localPosition = new Vector3((i % 10) * 50, (i % 10) * 50, 0);
			ObjectSpine objectSpine = spineObj.GetComponent<ObjectSpine>();
			objectSpine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.idle);
			// At i = 0, 20, 40 and so on, Util.RemoveChild is called on spineRoot right after that
			// iteration's object is set up.
			if (i % 20 == 0)
				Util.RemoveChild(spineRoot.transform, false);
			
			yield return new WaitForEndOfFrame();
		}
		
		_tableLoad = true;
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, "End LoadSpineTest Count " + _spineLoadTestCount);
        yield return null;
	}
	
	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}
	
	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}
	
	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}
	
	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
