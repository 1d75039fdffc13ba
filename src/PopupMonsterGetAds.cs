/*
 * Shows the monster whose catch was missed and offers an ad for it. InitPopup consumes the missed
 * monster id and any pending skill book reward from the global game data, resetting both. The OK
 * button starts an ad with OnAds as the callback. isAds blocks every button until a result handler
 * clears it, and OnAdsGet or OnAdsFail close the popup.
 */
using UnityEngine;
using System;

public class PopupMonsterGetAds : PopupBase {
    private bool _checkInvenFull;
    /// <summary>
    /// True while an ad is in progress; Message ignores every button during that time.
    /// </summary>
    private bool isAds;
    #region Init
    public void InitPopup()
    {
        Transform pos = null;
        pos = transform.Find("InvenFullRoot");
        pos.gameObject.SetActive(false);
        pos = transform.Find("GetRoot");
        pos.gameObject.SetActive(true);

        UIGrid grid = pos.Find("Monster").GetComponent<UIGrid>();

        GameObject monsterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        MonsterCard monsterCard = null;
        GameObject inst = null;
        DesignMonster monster = null;

        // Read and then reset to 0, so the same missed monster is not shown again.
        int idx = Global.Instance._GameData._missMonsterId;
        Global.Instance._GameData._missMonsterId = 0;

        monster = TableManager.Instance.GetMonster(idx);
        inst = NGUITools.AddChild(grid.gameObject, monsterCardPrefab);
        monsterCard = inst.GetComponent<MonsterCard>();
        monsterCard.setCard(monster, BaseCard.CardType.Monster_Catch, false, null);

        grid.Reposition();

        InstanceMsg.Instance.AddMsg(51262, InstanceMsg.Position.Bottom, 2.0f);

        Global.Instance._GameData._missMonster = false;

        
        // A pending reward attaches GetSkillBook to the last message panel, using the failed type
        // when _isResult is false. The reward is then cleared so it is handled only once.
        if (Global.Instance._GameData._presentBook != null)
        {
            GetSkillBook component = InstanceMsg.Instance.getLastPanel().gameObject.AddComponent<GetSkillBook>();
            if (!Global.Instance._GameData._presentBook._isResult)
            {
				component.setType(GetSkillBook.eType.missCatch_failed, Global.Instance._GameData._presentBook._rewardItem);
            }
            else
            {
                component.setType(GetSkillBook.eType.missCatch, Global.Instance._GameData._presentBook._rewardItem);
            }
            Global.Instance._GameData._presentBook = null;
        }
    }
    #endregion Init

    public override void Message(UIButton btn) {
        if (isAds) {
            return;
        }
        if (btn.gameObject.name.Equals("Close")) {
            WorldScene.NextShowEffect();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
        } else if (btn.gameObject.name.Equals("OK")) {
            if (!_checkInvenFull) {

                isAds = true;
                AdsIntegration.Instance.Show(AdsIntegration.eType.monster_catch, OnAds);
            }
        } else if (btn.gameObject.name.Equals("Inventory")) {
            PopupMonster popup = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open);
            popup.InitPopup();
            WorldScene.NextShowEffect();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
        }
    }

    #region AdMob
    /// <summary>
    /// Sends the same play request as the default branch of OnAds, then closes the message box that
    /// called it.
    /// </summary>
    public void OnAdsNotShow(GameObject popupObj, UIButton btn) {
        WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
        req._inputParam._type = 6;
        req.Req();
        MsgBox.Instance.Close(popupObj);
    }

    public void OnAds(int isShow) {
        // A result of 0 means the ad was not shown: the flag is cleared so the buttons work again
        // and a message appears. A result of 2 opens a message whose button calls OnAdsNotShow.
        // Any other value sends the play request directly.
        if (isShow == 0)
        {
            isAds = false;
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
        }
        else if (isShow == 2)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
        }

        else
        {
            WWWPlayAds req = WebConnector.Instance.Add<WWWPlayAds>();
            req._inputParam._type = 6;
            req.Req();
        }
    }

    public void OnAdsGet()
    {
        isAds = false;
        // The effect is added only when the current scene is a WorldScene; the popup closes in
        // either case.
        WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
        if (scene != null)
        {
            scene.AddEffectTop_GetMonster();
        }
        WorldScene.NextShowEffect();
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }
    public void OnAdsFail()
    {
        isAds = false;
        WorldScene.NextShowEffect();
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }
    #endregion
}
