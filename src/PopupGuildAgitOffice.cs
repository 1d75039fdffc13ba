/*
 * Shows the guild hall office: the guild name, accumulated medals, the hall's current level design
 * with icon and emblem, facility limits and progress toward the next level. InitPopup caches the
 * medal label and fills both sections. UpdateAgitInfo and UpdateMoneyInfo can be called again to
 * refresh. Message closes the popup, or opens the level-up or emblem-change popup, but only for
 * the owner position.
 */
using UnityEngine;

public class PopupGuildAgitOffice : PopupBase
{
    DesignTown _designTown = null;

    UILabel _guildMedal = null;

    public void InitPopup()
    {
		// The medal label is cached here because UpdateMoneyInfo writes to it, so InitPopup must
		// run before any call to UpdateMoneyInfo.
		_guildMedal = transform.Find("Medal").Find("Count").GetComponent<UILabel>();

		UILabel label = null;

        label = transform.Find("GuildName").Find("NameLabel").GetComponent<UILabel>();
		label.text = Global.Instance._GameData._agit._dataGuild._guildName;

        UpdateAgitInfo();
		UpdateMoneyInfo();
	}

	public void UpdateMoneyInfo()
	{
		// N0 adds group separators and no decimals, so 1234567 shows as "1,234,567" (the separator
		// depends on culture).
		_guildMedal.text = string.Format("{0:N0}", Global.Instance._GameData._agit._dataGuild._accumMedal);
	}

	public void UpdateAgitInfo()
    {
		UILabel label = null;

        // The design row for the current level supplies the icon, grade name, facility limit and
        // facility grade shown below.
        _designTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);
		UISprite sprite = null;
        sprite = transform.Find("OfficeIcon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(_designTown._folder, _designTown._atlas);
        sprite.spriteName = _designTown._image;

        Transform info = transform.Find("Info");

        // 엠블럼.
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_GuildAgitEmblem");
        Transform emblemPosition = info.Find("EmblemPosition");
        // Old children are removed first so that repeated refreshes replace the emblem instead of
        // stacking copies.
        Util.RemoveChild(emblemPosition, true);

        GameObject emblem = NGUITools.AddChild(emblemPosition.gameObject, prefab);
        TableManager.Instance.UpdateGuildAgitEmblem(emblem);

		label = info.Find("GradeInfo").Find("GradeLabel").GetComponent<UILabel>();
        label.text = TableManager.String(_designTown._name);

        label = info.Find("NowInfo").Find("MaxFacility").GetComponent<UILabel>();
        // Shows the current facility count against this level's design maximum.
        label.text = string.Format(TableManager.String(106802), Global.Instance._GameData._agit.GetFacilityCount(-1), _designTown._maxFacility);
        label = info.Find("NowInfo").Find("MaxFacilityGrade").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106803), _designTown._grade);

		UISlider slider = info.Find("Point").Find("Guage").GetComponent<UISlider>();
        label = info.Find("Point").Find("Label").GetComponent<UILabel>();
        // Looks up the next level's design. Null means there is no higher level, so the gauge is
        // shown full.
        DesignTown design = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level + 1);
		if(null == design)
		{
			label.text = TableManager.String(106807);
			slider.value = 1f;
		}
		else if(Global.Instance._GameData._agit._data._point >= design._needUpgradePoint)
		{
			// Enough points for the next level have been collected, so the gauge is capped at
			// full.
			label.text = TableManager.String(106806);
			slider.value = 1f;
		}
		else
		{
			label.text = string.Format(TableManager.String(106805), Global.Instance._GameData._agit._data._point, design._needUpgradePoint);
			// The float cast avoids integer division, so 30 of 120 points gives 0.25 instead of 0.
			slider.value = (float)Global.Instance._GameData._agit._data._point / design._needUpgradePoint;
		}
    }

	public override void Message(UIButton btn)
	{
		if ( btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("LevelUP"))
		{
			// Only the owner position may start a level-up. Others get a message, and no popup
			// opens.
			if(Global.Instance._GameData._agit._position != PopupGuildDetail.ePosition.owner)
			{
				InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top, 1f);
				return;
			}

			// Repeats the next-level check from UpdateAgitInfo, so a hall at the top level never
			// opens the level-up popup.
			DesignTown design = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level + 1);
			if(null == design)
			{
				InstanceMsg.Instance.AddMsg(53727, InstanceMsg.Position.Top, 1f);
				return;				
			}

            PopupGuildAgitLevelUp popup = PopupManager.Instance.Show<PopupGuildAgitLevelUp>(PopupManager.PopupType.GuildAgitLevelUp, Define.PopupAnimation.Open, true);
            popup.InitPopup();
		}
		else if(btn.gameObject.name.Equals("EmblemChange"))
		{
			// Emblem changes are also limited to the owner position.
			if(Global.Instance._GameData._agit._position != PopupGuildDetail.ePosition.owner)
			{
				InstanceMsg.Instance.AddMsg(53733, InstanceMsg.Position.Top, 1f);
				return;
			}
			
            PopupGuildAgitEmblemChange popup = PopupManager.Instance.Show<PopupGuildAgitEmblemChange>(PopupManager.PopupType.GuildAgitEmblemChange, Define.PopupAnimation.Open, true);
            popup.InitPopup();
		}
	}
}
