/*
 * Builds a text list of rage thresholds from a guild boss schedule: one line for the minimum
 * summon rage with an effect of 0, then one line per rage effect entry, all in the same format
 * string.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupGuildRagePoint : PopupBase {

	public void InitPopup(int scheduleId) {
		string _msg = string.Empty;
		DesignGuildBossSchedule _designScehdule = TableManager.Instance.GetGuildBossSchedule(scheduleId);
		_msg += string.Format(TableManager.String(60265), _designScehdule._minSummonRage, 0);
		_msg += "\n";
		foreach(KeyValuePair<int, int> _item in _designScehdule._rageEffects) {
			_msg += string.Format(TableManager.String(60265), _item.Key, _item.Value);
			_msg += "\n";
		}
		// Drops the newline added after the last line.
		_msg = _msg.Remove(_msg.Length - 1);
		
		UILabel _msgLabel = transform.Find("Msg").GetComponent<UILabel>();
		_msgLabel.text = _msg;
	}

	public override void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
        }
	}
}
