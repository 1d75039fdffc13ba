/*
 * Lets the player pick the defence skill of a supplier essence from its list of buff skills.
 * InitPopup lays out one card for each listed skill that has a level-1 entry, names it by skill
 * id, keeps it in _list, and then selects the current defence skill. Clicking a card moves the
 * selection and shows its description, and OK sends the chosen id to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSupplierBuff : PopupBase
{
	Essence		_essence;

	UILabel _buffDesc;
	int	_curId;
	/// <summary>
	/// Maps skill id to card object; a repeated id in _buffSkillList would make Add throw.
	/// </summary>
	Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
	public void InitPopup(Essence essence)
	{
		_essence = essence;

		DesignEssenceProduction essenceData = _essence.GetDesignEssenceProduction();

		GameObject cardResObj = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

        UIGrid grid = transform.Find("IconPosition").Find("Grid").GetComponent<UIGrid>();
		foreach (int skillId in essenceData._buffSkillList)
		{
			DesignSkill skill = TableManager.Instance.GetLevel1Skill (skillId);
			if (skill == null) {
				continue;
			}

			GameObject cardObj = NGUITools.AddChild( grid.gameObject, cardResObj );
			cardObj.name = string.Format("{0}", skillId);
			_list.Add(skillId, cardObj);

			SkillCard card = cardObj.GetComponent<SkillCard> ();
			card.setCard(skill, BaseCard.CardType.Skill_Normal, false, null);
		}

        SceneDirector.BuildButtonMessage(
				grid.gameObject,
				this, "Message"
		);

        _buffDesc = transform.Find("BuffDesc").Find("Label").GetComponent<UILabel>();
        UpdateInformation(essence._owner._defSkill);
    }

	/// <summary>
	/// Deselects the previous card, then selects id. An id of 0 or one with no card resets _curId
	/// to 0 and leaves the description text unchanged, and OK refuses that state.
	/// </summary>
	private void UpdateInformation(int id)
	{
		GameObject cardObj = null;
		if (0 < _curId && _list.ContainsKey (_curId)) {
			_list.TryGetValue (_curId, out cardObj);
			cardObj.GetComponent<SkillCard> ().Select (false);
		}

		_curId = id;

		if ( 0 == _curId || false == _list.ContainsKey( _curId ) ) {
			_curId = 0;
			return;
		}

		_list.TryGetValue (_curId, out cardObj);
		cardObj.GetComponent<SkillCard> ().Select(true);

		DesignSkill skill = TableManager.Instance.GetLevel1Skill ( id );
		_buffDesc.text = skill.FunctionDescription();
	}

	public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") ||
			btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
		else if (btn.transform.parent.name.Equals("Grid"))
		{
			// Cards are named by skill id in InitPopup, so the name parses back to the id.
			int id = int.Parse(btn.transform.name);
			UpdateInformation(id);
		}
		else if (btn.transform.name.Equals("OK"))
		{
			World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            // With no world or no selection, the error box and refresh request are used in place
            // of the change request.
            if (world == null || 0 == this._curId)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                if (world != null)
                {
                    WWWUpdateEssence cPacket = WebConnector.Instance.Add<WWWUpdateEssence>();
                    cPacket._inputParam._worldIdx = world._idx;
                    cPacket._inputParam._worldId = world._worldId;
                    cPacket.Req();
                }
                return;
            }

			WWWChangeEssenceSkill cPacket2 = WebConnector.Instance.Add<WWWChangeEssenceSkill>();
			cPacket2._inputParam._worldIdx = world._idx;
			cPacket2._inputParam._worldId = world._worldId;
			cPacket2._inputParam._essenceId = _essence._essenceId;
			cPacket2._inputParam._defSkill = _curId;
			cPacket2._reqButton = btn;
			cPacket2.Req();
		}
	}

    /// <summary>
    /// Closes the supplier, old supplier, buff and manage popups, then the message box.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierManage, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
        return;
    }
}
