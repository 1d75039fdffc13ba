/*
 * Sends a character upgrade for the current user and, on success, applies the new level, grade and
 * currencies to local game data. Ack updates the owned character found by _idx, records the
 * collection change and copies gold, cash and event cash. It then refreshes the character popups,
 * world and town state, money display and character info, and reports mission, union and tutorial
 * progress.
 */
using UnityEngine;
#region InputParam
//load
public class UpgradeCharacterParamInput : WWWParamInput {
	public long _idx;
	public int _characterId;
	public int _level;
	public int _grade;
	public int _upgradeCount;
}
#endregion

#region OutputParam
public class UpgradeCharacterParamOutput : WWWParamOutput {
	public long _idx;
	public int _characterId;
	public int _level;
	public int _grade;
	public long _gold;
	public int _cash;
	public int _eventCash;
	
}
#endregion

public class WWWUpgradeCharacter : WWWData{
	string _baseURL = "content/character/upgradeCharacter/";
	public UpgradeCharacterParamInput _inputParam = new UpgradeCharacterParamInput();
	public UpgradeCharacterParamOutput _outputParam = new UpgradeCharacterParamOutput();
	public WWWUpgradeCharacter()
	{
	}
	public override void Req() {
		this._inputParam._userId = Global.Instance._GameData._userId;
		this._webFormat = WebConnector.getWebFormat(this._baseURL, this._inputParam
			, Ack, 
			false, 
			3,
			true,           // true, 이 요청을 처리할 때 DataProcess에 처리중이라는 Status를 보낸다.
			string.Empty);
		base.Req();
	}

	public WWWParamOutput Ack (string response){
		this._outputParam = JsonUtility.FromJson<UpgradeCharacterParamOutput>(response);
		
		// A failed result is logged and returned before the character or currencies change.
		if (this._outputParam._result != STATE.STATE_SUCCESS) {
			Log.Error("response content error");
			return this._outputParam;
		}
		// The character is edited in place before the collection update, which reads the new grade
		// and level from it.
		Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(this._outputParam._idx);
		character._level = this._outputParam._level;
		character._grade = this._outputParam._grade;
		CollectionFunc.UpdateCollection(DesignCollection.eCollectType.eCharacter, character._designId, character._grade, character._level, character._enchantLevel);
		
		// Currencies take the server's totals directly rather than having a cost subtracted
		// locally.
		Global.Instance._GameData._gold = this._outputParam._gold;
        Global.Instance._GameData._cash = this._outputParam._cash;
        Global.Instance._GameData._eventCash = this._outputParam._eventCash;
		
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.CharacterInfo);
		
        // Runs only when the CharacterInfo popup exists and carries a PopupCharacterInfo
        // component.
        if (null != popup) {
            PopupCharacterInfo popupCharacterInfo = popup.gameObject.GetComponent<PopupCharacterInfo>();
            if (null != popupCharacterInfo) {
                popupCharacterInfo.getCharacterList().initList(false, false);
                popupCharacterInfo.UpdateCharacterInfo(0);
            }
        }

		PopupCharacterUpgrade upgradePopup = PopupManager.Instance.GetPopupScript<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
		if (upgradePopup != null){
			upgradePopup.UpdateLevel();
		}
		
		// SearchWorldChange and the WorldManager update both key off _idx. The world state refresh
		// happens only if getCharacterExplore returns a world for this character.
		WorldScene.SearchWorldChange(this._outputParam._idx);
		
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			WorldManager wManager = worldScene.GetWorldManager();
			if (null != wManager)
			{
				World world = Global.Instance.GetInventory().getCharacterExplore(this._outputParam._idx);
				if (null != world){
					wManager.UpdateWorldState(world._worldId);
				}
			}
		}
		
		SceneDirector.Instance.UpdateMoneyInfo();		
		// Mission progress receives the new level with the true flag. The union check receives the
		// count that GetCharacterLevelCount returns for 200.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Upgrade, this._outputParam._level, true);
		// 등급 5 캐릭터 
		int level5Count = Global.Instance._GameData._inventory.GetCharacterLevelCount(200);
		UnionManager.Instance.CheckHave_OverLevel_Character(level5Count);
		
		Tutorial.SendTutorial(DesignTutorial.Group.CharacterUpgrade);
		
		// Reuses the worldScene found above, so the town state refresh follows the mission, union
		// and tutorial reports.
		if (worldScene != null)
		{
			WorldManager wManager = worldScene.GetWorldManager();
			wManager.UpdateTownState();
		}
		
		SceneDirector.Instance.UpdateCharacterInfo (this._outputParam._idx);
		return this._outputParam;
	}
}
