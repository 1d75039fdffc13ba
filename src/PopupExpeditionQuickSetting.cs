/*
 * Edits a working copy of the three quick-expedition dungeon slots. InitPopup copies the saved ids
 * into _dungeonId, pads missing slots with 0, adds a display-only dungeon card to each slot and
 * draws them. Clicking a slot stores its number and opens the dungeon book popup. SelectDungeon
 * writes an id into the stored slot, Cancel clears a slot, and Upgrade sends the whole list to the
 * server. This class never writes the saved global list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupExpeditionQuickSetting : PopupBase 
{
	const int			_dungeonCount = 3;

	Transform			_dungeonCardRoot;

	/// <summary>
	/// Slot number from 1 to 3 that was last clicked, with 0 meaning none. SelectDungeon ignores
	/// calls while it is outside 1 to 3.
	/// </summary>
	int selectedSlot = 0;
	/// <summary>
	/// One id per slot, where 0 means the slot is empty.
	/// </summary>
	List<int>			_dungeonId		= new List<int>();
	Transform[]			_dungeonCard	= new Transform[_dungeonCount];
	GameObject[]		_bg				= new GameObject[_dungeonCount];
	GameObject[]		_label			= new GameObject[_dungeonCount];
	GameObject[]		_cancel			= new GameObject[_dungeonCount];
	Transform[]			_dungeon		= new Transform[_dungeonCount];

	public void InitPopup()
	{
		// 기존 데이터 백업.
		for( int i = 0; i < _dungeonCount; ++i )
		{
			// Pads the copy to three entries. Example: a saved list of [5] becomes [5, 0, 0].
			if( i < Global.Instance._GameData._lstExpeditionQuickDungeonId.Count )
			{
				_dungeonId.Add( Global.Instance._GameData._lstExpeditionQuickDungeonId[i] );
			}
			else
			{
				_dungeonId.Add( 0 );
			}
		}

		GameObject		prefab			= ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
		_dungeonCardRoot				= transform.Find("DungeonSetting").Find("DungeonCard");

		for( int i = 1; i <= _dungeonCount; ++i )
		{
			// Slot objects are named "1" to "3". Message parses these names to get slot numbers
			// for both slot clicks and Cancel.
			_dungeonCard[i-1]			= _dungeonCardRoot.Find(string.Format("{0}", i));
			_bg[i-1]					= _dungeonCard[i-1].Find("BG").gameObject;
			_label[i-1]					= _dungeonCard[i-1].Find("StaticLabel").gameObject;
			_cancel[i-1]				= _dungeonCard[i-1].Find("Cancel").gameObject;
			_dungeon[i-1]				= NGUITools.AddChild(_dungeonCard[i-1].gameObject, prefab).transform;
			_dungeon[i-1].name			= string.Format("Dungeon_{0}", i);

			// The collider, button and drag script are turned off, so the added card takes no
			// input of its own.
			_dungeon[i - 1].GetComponent<BoxCollider>().enabled = false;
			_dungeon[i - 1].GetComponent<UIButton>().enabled = false;
			_dungeon[i - 1].GetComponent<UIDragScrollView>().enabled = false;
			foreach (UIWidget widget in _dungeon[i - 1].GetComponentsInChildren<UIWidget>())
			{
				// Raises every widget of the added card by 2 depth within the slot.
				widget.depth += 2;
			}
		}

		UpdateDungeonCard();
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if( btn.gameObject.name.Equals("Upgrade") )	// Upgrade
		{
			WWWExpeditionQuickSettingChange www = WebConnector.Instance.Add<WWWExpeditionQuickSettingChange>();
			www._reqButton = btn;
			
			// Quick Expedition 착륙장소 설정
			www._inputParam._dungeonId.AddRange(_dungeonId);
			
			www.Req();
		}
		else if( btn.transform.parent.name.Equals("DungeonCard") )
		{
			selectedSlot = int.Parse(btn.gameObject.name);
			PopupBookDungeon p = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
			p.InitPopup( 0, true );
		}
		else if( btn.gameObject.name.Equals("Cancel") )
		{
			// A Cancel button sits directly under its slot, so its parent's name gives the 1-based
			// slot number.
			int idx = int.Parse(btn.transform.parent.name);
			_dungeonId[idx-1] = 0;

			UpdateDungeonCard();
		}
	}

	void UpdateDungeonCard()
	{
		for( int i = 1; i <= _dungeonCount; ++i )
		{
			int dungeonId = _dungeonId[i-1];

			// 배경 & 푯말
			_bg[i-1].SetActive(true);
			// The placeholder label shows only for an empty slot, and the cancel button shows only
			// for a filled one.
			_label[i-1].SetActive(( 0 == dungeonId ));
			_cancel[i-1].SetActive(( 0 < dungeonId ));

			// 던전.
			Transform dungeonCard = _dungeon[i-1];
			if( 0 == dungeonId )
			{
				dungeonCard.gameObject.SetActive(false);
				continue;
			}
			DesignDungeon dungeon = TableManager.Instance.GetDungeon(dungeonId);
				UISprite	icon	= dungeonCard.Find("Icon").GetComponent<UISprite>();
				icon.atlas			= ResManager.GetAtlas(dungeon._folder, dungeon._atlas);		
				icon.spriteName		= dungeon._image;
				icon				= dungeonCard.Find("Grade").GetComponent<UISprite>();
				// No grade icon is shown for grade 1 dungeons or for fortresses.
				if (dungeon._dungeonGrade == 1 || dungeon._type == DesignDungeon.Type.Fortress)
				{
					icon.enabled = false;
				}
				else
				{
					icon.enabled = true;
					DesignDungeonGrade gradeTable = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);
					icon.atlas = ResManager.GetAtlas(gradeTable._folder, gradeTable._atlas);
					icon.spriteName = gradeTable._image;
				}

				UILabel		label	= dungeonCard.Find("Name").GetComponent<UILabel>();
				label.text			= TableManager.String(dungeon._name);
				
				// 이벤트 정보
				dungeon.AddFallenEvent(dungeonCard.gameObject);

			dungeonCard.gameObject.SetActive(true);
		}
	}

	public void SelectDungeon( int dungeonId )
	{
		if( 1 > selectedSlot || 3 < selectedSlot ) return;

		_dungeonId[selectedSlot-1] = dungeonId;

		UpdateDungeonCard();
	}
}
