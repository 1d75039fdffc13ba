/*
 * Sets up one other-world entry button from the design record chosen by the public _otherworldID.
 * It covers the name, atlas sprite, honor lock, tutorial gating, report count and new marker.
 * InitOtherWorld has to run first, because UpdateReport, UpdateNew and GoOtherWorld all read
 * _designOtherWorld and the cached _report and _new objects. A click reaches Message, which calls
 * GoOtherWorld. GoOtherWorld stores the destination in game data and then either requests city
 * creation or loads the World scene.
 */
using UnityEngine;

public class CompOtherWorld : MonoBehaviour
{
	public int _otherworldID;

	DesignOtherWorld _designOtherWorld;

	UILabel _report;
	GameObject _new;

	public void InitOtherWorld()
	{
		_designOtherWorld = TableManager.Instance.getOtherWorld(_otherworldID);
		// An unknown id returns before the labels are cached and before the click handler is
		// registered.
		if (_designOtherWorld == null)
			return;
		UILabel label = null;
		UISprite sprite = null;
		UIButton button = null;
		label = transform.Find("GoOtherWorld").Find("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designOtherWorld._name);

		sprite = transform.Find("GoOtherWorld").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(_designOtherWorld._folder, _designOtherWorld._atlas);
		sprite.spriteName = _designOtherWorld._image;

        button = transform.Find("GoOtherWorld").GetComponent<UIButton>();
		// normalSprite is set as well, so the button keeps the world image when it changes state.
		button.normalSprite = _designOtherWorld._image;

		Transform trLock = transform.Find("GoOtherWorld").Find("Lock");
		DesignHonor honorDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// The button locks while the player's honor index is below the requirement; for example,
		// index 2 against a need of 4 shows the lock, names the required honor and disables the
		// button.
		if(honorDesign._index < _designOtherWorld._needHonor)
		{
			trLock.gameObject.SetActive(true);
			DesignHonor needHonor = TableManager.Instance.GetDesignHonor(_designOtherWorld._needHonor);
			label = trLock.Find("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(50011), TableManager.String(needHonor._name) + " " + TableManager.String(needHonor._subName));
			button.isEnabled = false;
		}
		else
		{
			trLock.gameObject.SetActive(false);
			button.isEnabled = true;

	        // 비활성 예외 : : 봐야되는데 안보이는 치명적인 버그라서, 예외처리함
	        if (Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorldMap) == false ||
	            Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown) == false)
	        {
	            // Until both tutorial groups are complete, only Akeatalos stays enabled and shows
	            // its Tutorial marker; every other world is disabled.
	            if (_designOtherWorld._id == DesignOtherWorld.WorldID.Akeatalos)
	            {
	                transform.Find("GoOtherWorld").Find("Tutorial").gameObject.SetActive(true);
	            }
	            else
	            {
	                transform.Find("GoOtherWorld").Find("Tutorial").gameObject.SetActive(false);
	                button.isEnabled = false;
	            }
	        }
		}

        _report = transform.Find("GoOtherWorld").Find("Report").GetComponent<UILabel>();

		_new = transform.Find("GoOtherWorld").Find("New").gameObject;

		UpdateReport();
		UpdateNew();

		// The handler is registered on the button object itself, and only after all state is
		// cached.
		SceneDirector.BuildButtonMessage(button.gameObject, this, "Message");
	}

	public void UpdateReport()
	{
		// A city id below 1 means the world has no city, so the report label is zeroed and hidden.
		if(_designOtherWorld._cityID < 1)
		{
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf)
				_report.gameObject.SetActive(false);
			return;
		}

		CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		// The reward count is shown only while the city flags a pending report.
		if (cityData._isReport)
		{
			long reward = Global.Instance.GetInventory().GetCityReward(_designOtherWorld._cityID);
			_report.text = string.Format("{0}", reward);
			if (!_report.gameObject.activeSelf)
				_report.gameObject.SetActive(true);
		}
		else
		{
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf)
				_report.gameObject.SetActive(false);
		}
	}
	
	public void UpdateNew()
	{
		CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		// When there is no city info, the new marker is hidden.
		if (cityData != null)
		{
			_new.SetActive(cityData._isNew);
		}
		else
		{
			_new.SetActive(false);
		}
	}

	public void TriggerEnter()
	{

	}

	public void TriggerExit()
	{

	}

	public void GoOtherWorld()
	{
		Tutorial.SendTutorial(DesignTutorial.Group.FirstWorldMap);
		// 월드입장
		CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		// The world and city identifiers are written to game data before either the request or the
		// scene change, so the next step knows the destination.
		Global.Instance._GameData._otherWorldIdx = cityData._worldIdx;
		Global.Instance._GameData._otherWorldID = (int)_designOtherWorld._id;
		Global.Instance._GameData._otherWorldCityIdx = cityData._worldIdx;
		Global.Instance._GameData._otherWorldCityID = _designOtherWorld._cityID;

		// A _lordIdx of 0 sends a city creation request and shows a lock popup with 0.2f;
		// otherwise the World scene loads directly.
		if (cityData._lordIdx == 0)
		{
			WWWCreateCity www = WebConnector.Instance.Add<WWWCreateCity>();
			www._inputParam._cityId = _designOtherWorld._cityID;
            www._inputParam._worldId = (int)_designOtherWorld._id;
			www.Req();

			PopupLock popupLock = PopupManager.Instance.Show<PopupLock>(PopupManager.PopupType.Lock);
			popupLock.InitPopup(0.2f);
		}
		else
		{
			SceneDirector.ChangeScene("World");
		}
	}

	void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("GoOtherWorld"))
		{
			GoOtherWorld();
		}
	}
}
