/*
 * Shows two monster cards: the boss before a kill under MonsterCard and the boss after it under
 * NextMonsterCard. Each card is built from a design id and a level cast to byte.
 */
using UnityEngine;
using System;

public class PopupGuildBossKillNew : PopupBase
{
    public void InitPopup(int beforeBossId, int beforeBossLv, int afterBossId, int afterBossLv)
    {
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        MonsterCard card = NGUITools.AddChild(this.transform.Find("MonsterCard").gameObject, prefab).GetComponent<MonsterCard>();
        Monster monster = new Monster();
        monster._designId = beforeBossId;
        monster._enchantLevel = (byte)beforeBossLv;
        monster._isCondition = true;
        card.setCard(monster, BaseCard.CardType.Monster_Normal, false, null);

        MonsterCard card2 = NGUITools.AddChild(this.transform.Find("NextMonsterCard").gameObject, prefab).GetComponent<MonsterCard>();
        Monster monster1 = new Monster();
        monster1._designId = afterBossId;
        monster1._enchantLevel = (byte)afterBossLv;
        monster1._isCondition = true;
        card2.setCard(monster1, BaseCard.CardType.Monster_Normal, false, null);
    }

    /// <summary>
    /// Single close path shared by the Close and OK buttons.
    /// </summary>
    private void ClosePopup()
    {
        PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
    }

    /// <summary>
    /// Close and OK both end in ClosePopup, and other button names are ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.transform.name.Equals("Close"))
        {
            ClosePopup();
        }
        else if (btn.transform.name.Equals("OK"))
        {
            ClosePopup();
        }
    }
}
