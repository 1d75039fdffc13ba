/*
 * Sends a monster sale request and, on success, merges the returned items and removes the sold
 * monster indexes from the inventory. It then syncs the monster popup, the world state and the
 * union popular-monster check. Req sets the user id from game data before building the request
 * with Ack as the callback. Input and output both carry the sold indexes in _listData.
 */
using UnityEngine;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////
//몬스터 판매 요청
public class WWWSellMonster : WWWData
{
	string _baseURL = "content/monster/sellMonster/";

	public SellMonsterParamInput _inputParam = new SellMonsterParamInput();
	public SellMonsterParamOutput _outputParam = new SellMonsterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	public WWWParamOutput Ack(string response)
	{

		_outputParam = JsonUtility.FromJson<SellMonsterParamOutput>(response);
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.RemoveMonster(_outputParam._listData);

		{
			GameObject _go = PopupManager.Instance.GetPopup(PopupManager.PopupType.Monster);
			if (null != _go)
			{
				PopupMonster popup = _go.gameObject.GetComponent<PopupMonster>();

				// The null check sits inside the loop, so without a PopupMonster component the
				// loop runs but deletes nothing.
				foreach (long idx in _outputParam._listData)
				{
					if (null != popup)
					{
						popup.getMonsterList().deleteObject(idx);
					}
				}

				// After the deletions the list is rebuilt and the pending sell list is reset.
				if (null != popup)
				{
					popup.getMonsterList().initList();
					popup.initSellList();
				}

			}
		}

		// 월드 몬스터 체크
		WorldScene curScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != curScene)
		{
			WorldManager manager = curScene.GetWorldManager();
			manager.UpdateWorldState();
		}

		// The union check runs whether or not a WorldScene is current.
		UnionManager.Instance.CheckHave_Popular_Monster ();

		return _outputParam;
	}
}
//===============================================================================
//몬스터 판매.SellMonster
public class SellMonsterParamInput : WWWParamInput
{
	public List<long> _listData = new List<long>();
}

public class SellMonsterParamOutput : WWWParamOutput
{
	public List<long> _listData = new List<long>();
	public List<Item> _itemList = new List<Item>();
}
//몬스터 판매.SellMonster
///////////////////////////////////////////////////////////////////////////////////
