/*
 * Sends a request to sell characters by index and, on a successful reply, applies the sale to
 * local state and to the screens that show it. Req builds _webFormat from the endpoint,
 * _inputParam and Ack as the callback, then hands control to base.Req. Ack parses the reply into
 * _outputParam and merges the returned items. It removes each sold index from the inventory, then
 * refreshes the character info and sell popups, the world town state and the friends leader card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////
//캐릭터 판매 요청
public class WWWSellCharacter : WWWData
{
	string _baseURL = "content/character/sellCharacter/";

	public SellCharacterParamInput _inputParam = new SellCharacterParamInput();
	public SellCharacterParamOutput _outputParam = new SellCharacterParamOutput();

	public override void Req()
	{

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	/// <summary>
	/// On a non-success _result only the error is logged and the parsed output is returned, so no
	/// inventory or UI change happens.
	/// </summary>
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<SellCharacterParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}


		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// Each index is looked up before RemoveCharacter, so its design name can be logged to
		// analytics while the character is still in the inventory.
		foreach (var idx in _outputParam._idxList)
		{
			Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(idx);
			DesignCharacter designData = character.getDesignData();
			AnalyticsIntegration.Instance.LogRetention("character_sell", TableManager.String(designData._name));


			Global.Instance._GameData._inventory.RemoveCharacter(idx);
		}


		PopupCharacterInfo popup = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popup)
		{
			// Rows are deleted one by one before initList rebuilds the list and OnSellBack resets
			// the popup.
			foreach (long idx in _outputParam._idxList)
			{
				popup.getCharacterList().deleteObject(idx);

				popup.UpdateCharacterInfo(idx);

			}
			popup.getCharacterList().initList();
			popup.OnSellBack(); //판매후 초기화
		}


		{
			PopupCharacterSell sellPopup =
				PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
			if (null != sellPopup)
			{
				sellPopup.getCharacterList().UpdateViewList(false);
				sellPopup.getCharacterList().onSortAndFilter(CharacterListSort.listFilter.max, true);
				sellPopup.ClearMaterialList();
			}
		}



		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;

		if (curScene != null)
		{
			WorldManager manager = curScene.GetWorldManager();
			manager.UpdateTownState();
			curScene._globalMenu.UpdateNoLeader();

		}

		PopupFriends popupFriends = PopupManager.Instance.GetPopupScript<PopupFriends>(PopupManager.PopupType.Friends);
		if (null != popupFriends)
		{
			popupFriends.UpdateMyLeaderCard();
		}


		return _outputParam;
	}

}
//===============================================================================
//캐릭터 판매.SellCharacter
public class SellCharacterParamInput : WWWParamInput
{
	public List<long> _idxList = new List<long>();
}

public class SellCharacterParamOutput : WWWParamOutput
{
	public List<long> _idxList = new List<long>();
	public List<Item> _itemList = new List<Item>();
}
//캐릭터 판매.SellCharacter
///////////////////////////////////////////////////////////////////////////////////
