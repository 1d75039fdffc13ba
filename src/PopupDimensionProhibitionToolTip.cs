/*
 * Fills the Condition label with the text for one event start condition, picked by condition type
 * and formatted from the string table; the Close button closes it.
 */
using UnityEngine;

public class PopupDimensionProhibitionToolTip : PopupBase {

	/// <summary>
	/// For MonsterCount and FriendsCount the value is a count; for the other types it is a row id.
	/// Any type not matched below leaves the label unchanged.
	/// </summary>
	public void InitPopup(DesignDimensionEvent.StartConditionType startConditionType, int value) {
		UILabel condition = transform.Find("Condition").GetComponent<UILabel>();
		if(startConditionType == DesignDimensionEvent.StartConditionType.MonsterCount) {
			// A count of 5 or more uses its own string and does not format the count in; a lower
			// count is formatted in.
			if(value >= 5) {
				condition.text = TableManager.String(60852);
			}
			else {
				condition.text = string.Format(TableManager.String(60851), value);
			}
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.FriendsCount) {
			condition.text = string.Format(TableManager.String(60853), value);
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.GradeProhibition) {
			// Here the value is a job grade id, and the grade's name is shown through the string
			// table.
			DesignCharacterJobGrade jobGrade = TableManager.Instance.GetDesignCharacterJobGrade(value);
			condition.text = string.Format(TableManager.String(60854), TableManager.String(jobGrade._name));
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.FightTypeProhibition) {
			// The id is cast to byte for the fight type lookup, so only its low 8 bits are used.
			DesignFightType fightType = TableManager.Instance.GetFightType((byte)value);
			condition.text = string.Format(TableManager.String(60855), TableManager.String(fightType._name));
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.CharacterID) {
			DesignCharacter character = TableManager.Instance.GetDesignCharacter(value);
			// The prohibited character and monster cases reuse the fight type string, and both
			// Need cases share a second string.
			condition.text = string.Format(TableManager.String(60855), TableManager.String(character._name));
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.NeedCharacterID) {
			DesignCharacter character = TableManager.Instance.GetDesignCharacter(value);
			condition.text = string.Format(TableManager.String(60856), TableManager.String(character._name));
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.MonsterID) {
			DesignMonster monster = TableManager.Instance.GetMonster(value);
			condition.text = string.Format(TableManager.String(60855), TableManager.String(monster._name));
		}
		else if(startConditionType == DesignDimensionEvent.StartConditionType.NeedMonsterID) {
			DesignMonster monster = TableManager.Instance.GetMonster(value);
			condition.text = string.Format(TableManager.String(60856), TableManager.String(monster._name));
		}
	}
	
	/// <summary>
	/// This cost overload does not read startConditionType; it shows the item's name and the cost
	/// value.
	/// </summary>
	public void InitPopup(DesignDimensionEvent.StartConditionType startConditionType, int costItemId, int costValue) {
		UILabel condition = transform.Find("Condition").GetComponent<UILabel>();
		DesignItem item = TableManager.Instance.GetDesignItem(costItemId);
		condition.text = string.Format(TableManager.String(60857), TableManager.String(item._name), costValue);
	}

	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
