/*
 * Popup listing dimension content entrances as a scroll grid of cards. UpdateDimensionList
 * rebuilds the grid in a fixed order: tower cards for non-Normal dimension events, fragment event
 * cards, the cube card, and the event cube card only when the table reports one. Each card is a
 * prefab from AddCard with a DimensionCard subclass added and kept in _cardList, and Update
 * forwards every frame to those cards. The tower-opening tutorial counts completion calls against
 * the number of tower and fragment cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDimensionEntrance : PopupBase
{
	/// <summary>
	/// Stored on each card, and its name is used as the card GameObject's name by AddCard.
	/// </summary>
	public enum EntranceType
	{
		None = 0,
		SeasonDimensionTower,
		EventDimensionTower,
		FallenEventDimensionTower,
		DimensionFragment,
		Cube,
		EventCube
	}

	private UIScrollView _scrollView;
	private UIGrid _grid;
	private List<DimensionCard> _cardList = new List<DimensionCard>();

	public PopupDimensionEntrance () : base()
	{
	}

	/// <summary>
	/// 팝업 초기화.
	/// </summary>
	public void InitPopup()
	{
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

		UpdateDimensionList();
	}

	/// <summary>
	/// 리스트 갱신
	/// </summary>
	public void UpdateDimensionList()
	{
		// Old cards are destroyed and _cardList cleared, so each refresh replaces the list instead
		// of appending to it.
		Util.RemoveChild(_grid.transform, true);
		_cardList.Clear();

		GameObject newChild = null;

		List<DesignDimensionEvent> dimensionEventList = TableManager.Instance.GetDimensionEventList();

		EntranceType entranceType;
		foreach( DesignDimensionEvent designDimensionEvent in dimensionEventList )
		{
			entranceType = EntranceType.None;

			// Normal events are skipped; Season, Event and FallenEvent map to tower types, and any
			// other type stays None and gets no tower component.
			if(designDimensionEvent._eventType == DesignDimensionEvent.EventType.Normal )
				continue;

			if(designDimensionEvent._eventType == DesignDimensionEvent.EventType.Season )
				entranceType = EntranceType.SeasonDimensionTower;
			else if(designDimensionEvent._eventType == DesignDimensionEvent.EventType.Event )
				entranceType = EntranceType.EventDimensionTower;
			else if(designDimensionEvent._eventType == DesignDimensionEvent.EventType.FallenEvent )
				entranceType = EntranceType.FallenEventDimensionTower;

			newChild = AddCard(entranceType, designDimensionEvent._eventID);
			if(newChild == null || entranceType == EntranceType.None)
				continue;

			DimensionTowerCard dimensionTowerCard = newChild.AddComponent<DimensionTowerCard>();
			dimensionTowerCard.InitCard(designDimensionEvent._eventID, entranceType);
			_cardList.Add(dimensionTowerCard);
		}

		{
			List<DesignFragmentEvent> fragmentEventList = TableManager.Instance.GetFragmentEventList();
			foreach( DesignFragmentEvent designFragmentEvent in fragmentEventList )
			{
				newChild = AddCard(EntranceType.DimensionFragment, designFragmentEvent._eventID);

				DimensionFragmentCard dimensionFragmentCard = newChild.AddComponent<DimensionFragmentCard>();
				dimensionFragmentCard.InitCard(designFragmentEvent._eventID, EntranceType.DimensionFragment);
				_cardList.Add(dimensionFragmentCard);
			}
		}

		// The cube card is always added, with event id 0; the event cube card uses the id of the
		// level-1 event cube row.
		newChild  = AddCard(EntranceType.Cube);
		DimensionCubeCard dimensionCubeCard = newChild.AddComponent<DimensionCubeCard>();
		dimensionCubeCard.InitCard(0, EntranceType.Cube);
		_cardList.Add(dimensionCubeCard);

		if(TableManager.Instance.CheckEventCube())
		{
			newChild  = AddCard(EntranceType.EventCube);
			dimensionCubeCard = newChild.AddComponent<DimensionCubeCard>();
			dimensionCubeCard.InitCard(TableManager.Instance.GetEventCubeLevel(1)._id, EntranceType.EventCube);
			_cardList.Add(dimensionCubeCard);
		}

		_grid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// Cube and EventCube use fixed prefabs, while fragment and tower cards load the prefab named
	/// in their table row. Returns null when the prefab does not load; otherwise the new child is
	/// named after the type.
	/// </summary>
	GameObject AddCard(EntranceType type, int eventId = 0)
	{
		GameObject prefab = null;

		if(type == EntranceType.Cube)
		{
			prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_DimensionCubeEnter");
		}
		else if(type == EntranceType.EventCube)
		{
			prefab = ResManager.GetObject( "Prefab/Object/", "Prefab_SpecialCubeEnter");
		}
		else if(type == EntranceType.DimensionFragment)
		{
			DesignFragmentEvent designFragmentEvent = TableManager.Instance.GetFragmentEvent( eventId );
			prefab = ResManager.GetObject( "Prefab/Object/", designFragmentEvent._entrancePrefabName);
		}
		else
		{
			DesignDimensionEvent designDimensionEvent = TableManager.Instance.GetDimensionEvent( eventId );
			prefab = ResManager.GetObject( "Prefab/Object/", designDimensionEvent._entrancePrefabName);
		}

		if(null == prefab)
			return null;

		GameObject newChild = NGUITools.AddChild(_grid.gameObject, prefab);
		newChild.name = type.ToString();

		return newChild;
	}

	void Update()
	{
		// Forwards every frame; each card limits its own work through its update delay.
		foreach(var card in _cardList)
		{
			card.Update();
		}
	}

	/// <summary>
	/// 메지시 보내기용 callback
	/// </summary>
	/// <param name="btn">UIButton.</param>
	public override void Message(UIButton btn)
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
	
	/// <summary>
	/// Only tower and fragment cards receive the open call.
	/// </summary>
	public void OpenDimensionTower()
	{
		foreach(var card in _cardList)
		{
			if(card is DimensionTowerCard)
			{
				(card as DimensionTowerCard).OpenDimensionTower();
			}
			else if(card is DimensionFragmentCard)
			{
				(card as DimensionFragmentCard).OpenDimensionTower();
			}
		}
	}

	int tutorialCount = 0;
	public void EndOpenDimensionTower()
	{
		// Tower and fragment cards are counted on each call, and tutorialCount rises by one per
		// call up to that count. Once they are equal the tutorial check runs, and every later call
		// runs it again; e.g. with three cards the third call triggers it.
		int genCount = 0;
		foreach(var card in _cardList)
		{
			if(card is DimensionTowerCard || card is DimensionFragmentCard )
			{
				++ genCount;
			}
		}

		// 토글 방식으로 열린다면 다른 카드가 종료되어도 계속 검사...
		if( tutorialCount < genCount )
		{
			++tutorialCount;
		}

		if(tutorialCount >= genCount )
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.DimensionTower, EndTutorial);
		}
	}

	public void EndTutorial(DesignTutorial.Group tutorial)
	{
		PopupDimensionEntrance popup = PopupManager.Instance.GetPopupScript<PopupDimensionEntrance>(PopupManager.PopupType.DimensionEntrance);
		// Invoke calls by method name after 0.1 seconds, so renaming UpdateDimensionList breaks
		// the refresh without a compile error.
		popup.Invoke("UpdateDimensionList", 0.1f);
	}
}
