/*
 * Shows the unions the player may found, with gold and cash totals, one card per union, and a
 * placeholder when the list is empty. InitPopup caches the scene objects, sets the static texts,
 * builds the cards through UpdatePopup and AddItem, then clears the game-data new-union flag and
 * has the current scene re-check it. Each card is named after its union id. The info and establish
 * handlers read that name back from the clicked button's parent to find the union.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupUnionMake : PopupBase
{
	private UIScrollView _scrollView = null;
	private UILabel _money = null;
	private UILabel _cash = null;
	private UIGrid _grid = null;
	/// <summary>
	/// Card template cloned once per union by AddItem; it is loaded in InitPopup, so AddItem relies
	/// on InitPopup having run first.
	/// </summary>
	private GameObject _prefabUnionMakeSet = null;
	private Transform _noMakeUnion = null;

	public PopupUnionMake()
	{
	}
	
	public void InitPopup()
	{
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_money = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cash = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_prefabUnionMakeSet = ResManager.GetObject("Prefab/Object/", "Prefab_UnionMakeSet");
		_noMakeUnion = transform.Find("NoMakeUnion");
		
		// 다국어 처리
		
		UILabel noMakeDesc = _noMakeUnion.Find("Desc").GetComponent<UILabel>();
		noMakeDesc.text = TableManager.String(90211);
		
		Transform subTitle = transform.Find("SubTitle");
		UILabel subNameLabel = subTitle.Find("Name").GetComponent<UILabel>();
		UILabel subConditionLabel = subTitle.Find("Condition").GetComponent<UILabel>();
		UILabel subCountLabel = subTitle.Find("Count").GetComponent<UILabel>();
		
		subNameLabel.text = TableManager.String(90208);
		subConditionLabel.text = TableManager.String(90209);
		subCountLabel.text = TableManager.String(90210);
		
		UILabel titleLabel = transform.Find("Title").Find("Label").GetComponent<UILabel>();
		titleLabel.text = TableManager.String(90207);
		
		UpdatePopup();
		
		// Cleared after the list is built, so the CheckNewUnion calls below run with the flag
		// already false; each cast is null unless the current scene is of that type, so only a
		// matching scene is asked to re-check.
		Global.Instance._GameData._isEstablishUnion = false;
		
		WorldScene curWorldScene = SceneDirector.GetCurScene() as WorldScene;
		if(curWorldScene != null)
		{
			curWorldScene.CheckNewUnion();
		}
		
		OtherWorldScene curVillageScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if(curVillageScene != null)
		{
			curVillageScene.CheckNewUnion();
		}

		
	}
	
	public void UpdatePopup()
	{
		if( (null != _money) )
		{
			_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		}
		
		if( (null != _cash) )
		{
			// Cash shown is paid cash plus event cash; N0 adds group separators and drops
			// decimals, e.g. 1200 + 300 shows as 1,500 under an English culture.
			_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
		}
		
		// Old cards are cleared first so repeated calls do not stack duplicates; an empty list
		// only turns on the placeholder and skips Reposition.
		Util.RemoveChild(_grid.transform, true);
		List<UnionDataParam> unions = UnionManager.Instance.GetShownUnionList();
		if(unions.Count == 0)
		{
			_noMakeUnion.gameObject.SetActive(true);
		}
		else
		{
			foreach(UnionDataParam union in unions)
			{
				AddItem(union);
			}
			
			_grid.Reposition();
		}
	}
	
	/// <summary>
	/// Clones the card template under the grid and fills icon, name, condition text and progress
	/// from the union's design row; a null entry adds nothing and returns null.
	/// </summary>
	private GameObject AddItem(UnionDataParam union)
	{
		if(union == null)
			return null;
		
		GameObject item = NGUITools.AddChild(_grid.gameObject, _prefabUnionMakeSet);
		
		UIButton selectBtn = item.transform.Find("MakeUnion").GetComponent<UIButton>();
		UIButton infoBtn = item.transform.Find("Info").GetComponent<UIButton>();
		UILabel infoLabel = infoBtn.transform.Find("Label").GetComponent<UILabel>();
		infoLabel.text = TableManager.String(90212);
		UILabel selectLabel = selectBtn.transform.Find("Label").GetComponent<UILabel>();
		selectLabel.text = TableManager.String(90213);
		
		UISprite unionIcon = item.transform.Find("UnionIcon").GetComponent<UISprite>();
		UILabel nameLabel = item.transform.Find("NameLabel").GetComponent<UILabel>();
		UILabel conditionLabel = item.transform.Find("ConditionLabel").GetComponent<UILabel>();
		
		UISlider progress = item.transform.Find("Progress").GetComponent<UISlider>();
		progress.value = UnionManager.Instance.GetUnionProgress(union._unionId);
		UILabel progressLabel = item.transform.Find("ProgressLabel").GetComponent<UILabel>();
		
		DesignUnion designUnion = TableManager.Instance.GetDesignUnion(union._unionId);
		unionIcon.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
		unionIcon.spriteName = designUnion._image;
		nameLabel.text = TableManager.String(designUnion._name);
		conditionLabel.text = UnionManager.Instance.GetConditionDescription(designUnion);
		progressLabel.text = UnionManager.Instance.GetProgressText(union);
		
		// The id as object name is the only link from a clicked button back to its union;
		// SelectDetailInfo and SelectEstablish parse it, e.g. id 12 gives the name "12".
		item.name = string.Empty+union._unionId;
		
		SceneDirector.BuildButtonMessage(infoBtn.gameObject, this, "SelectDetailInfo");
		
		// Only establishable unions get a click handler on the make button; the others show the
		// NotOpen cover over it instead.
		bool canEstablish = UnionManager.Instance.CanEstablishUnion(union);
		if(canEstablish == true)
		{
			SceneDirector.BuildButtonMessage(selectBtn.gameObject, this, "SelectEstablish");
		}
		

		GameObject notOpenObj = item.transform.Find("NotOpen").gameObject;
		notOpenObj.SetActive(!canEstablish);
		UILabel notOpenLabel = item.transform.Find("NotOpen").Find("Label").GetComponent<UILabel>();
		notOpenLabel.text = TableManager.String(90213);
		
		return item;
	}

	/// <summary>
	/// Only Close is handled here; the card buttons go to the handlers wired by name in AddItem.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close") == true)
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}

	private void SelectDetailInfo(UIButton btn)
	{
		Transform parent = btn.gameObject.transform.parent;
		// The button sits directly under the card, so its parent's name is the union id set in
		// AddItem.
		int unionId = int.Parse(parent.name);
		
		UnionDataParam union = UnionManager.Instance.GetUnion(unionId);
		if(union == null)
		{
			Log.Normal("Not Found Union Class");
			return;
		}
		
		PopupUnionDetail popup = PopupManager.Instance.Show<PopupUnionDetail>(PopupManager.PopupType.UnionDetail, Define.PopupAnimation.Open, true);
		popup.InitPopup(union);
	}
	
	private void SelectEstablish(UIButton btn)
	{
		Transform parent = btn.gameObject.transform.parent;
		int unionId = int.Parse(parent.name);
		UnionManager.Instance.ReqEstablish(unionId, null);
	}
}
