/*
 * Shows the pending report reward for one other world and switches between On and Off visuals. On
 * shows with the reward count when the city has a report; Off shows in every other case.
 * InitOtherWorld caches the On, Off and Label children before the design lookup, so even a missing
 * record ends in the Off state. A click sends a report request for the city once the inventory has
 * room.
 */
using UnityEngine;

public class CompOtherWorldReport : MonoBehaviour
{
	public int _otherworldID;

	DesignOtherWorld _designOtherWorld;

	UILabel _report;
	GameObject _On;
	GameObject _Off;

	public void InitOtherWorld()
	{
		_On = transform.Find("On").gameObject;
		_Off = transform.Find("Off").gameObject;

		// Cached before the design lookup so the missing-record branch below can use them.
		_report = transform.Find("Label").GetComponent<UILabel>();;

		_designOtherWorld = TableManager.Instance.getOtherWorld(_otherworldID);
		if (_designOtherWorld == null)
		{
			// 예외 처리	: 루나의 꿈일 경우
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf)
				_report.gameObject.SetActive(false);
			if(_Off.activeSelf == false)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);

			return;
		}

		UpdateReport();

		// The click handler is registered only when a design record exists.
		SceneDirector.BuildButtonMessage(this.gameObject, this, "Message");
	}

	public void UpdateReport()
	{
		// Same rule as the entry button: no city or no report shows Off with a hidden zero, and a
		// pending report shows On with the reward.
		if (_designOtherWorld._cityID < 1)
		{
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf)
				_report.gameObject.SetActive(false);
			
			if (_Off.activeSelf == false)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);
			return;
		}

		CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
		if (cityData._isReport)
		{
			long reward = Global.Instance.GetInventory().GetCityReward(_designOtherWorld._cityID);
			_report.text = string.Format("{0}", reward);
			if (!_report.gameObject.activeSelf)
				_report.gameObject.SetActive(true);

			if (_On.activeSelf == false)
				_On.SetActive(true);
			if (_Off.activeSelf == true)
				_Off.SetActive(false);
		}
		else
		{
			_report.text = string.Format("{0}", 0);
			if (_report.gameObject.activeSelf)
				_report.gameObject.SetActive(false);
			
			if (_Off.activeSelf == false)
				_Off.SetActive(true);
			if (_On.activeSelf == true)
				_On.SetActive(false);
		}
	}
	
	void Message(UIButton btn)
	{
		// Matching is by the parent object's name prefix "Report", not by the button's own name.
		if (btn.gameObject.transform.parent.gameObject.name.StartsWith("Report"))
		{
			// Uses the countless capacity check; when it reports full, a message shows and no
			// request is sent.
			if (Global.Instance._GameData.isItemFull())
			{
				// 인벤토리 공간이없어요 
				InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			WWWReportOtherWorld www = WebConnector.Instance.Add<WWWReportOtherWorld>();
			CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(_designOtherWorld._cityID);
			// World index and id come from city info and the design record respectively.
			www._inputParam._worldIdx = cityData._worldIdx;
            www._inputParam._worldId = (int)_designOtherWorld._id;
			www._inputParam._cityIdx = cityData._worldIdx;
			www._inputParam._cityId = _designOtherWorld._cityID;
			www._reqButton = btn;
			www.Req();
		}
	}
}
