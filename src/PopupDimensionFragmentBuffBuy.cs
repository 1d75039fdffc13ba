/*
 * Shows the fragment buffs the player has bought for a dimension fragment stage, with their total
 * cost, and starts the fragment battle when confirmed. InitPopup adds a skill card per bought buff
 * and stores a price item and a summed price. Message checks that price against the inventory. On
 * Ok with enough items, it opens the battle popup with the fragment's monsters and defense skill
 * and closes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDimensionFragmentBuffBuy : PopupBase
{
    //--------------------------------------------------------------------------------
    /// Variable
    //--------------------------------------------------------------------------------
    private DesignFragment  _designFragment;

	private int				_priceItemID            = 0;
	private int				_price					= 0;

    //--------------------------------------------------------------------------------
    /// Popup Interface
    //--------------------------------------------------------------------------------
	public void InitPopup(DesignFragment designFragment)
	{
        _designFragment     = designFragment;

		UILabel		tempLabel	= null;
		UISprite	tempSprite	= null;
		
		GameObject	skillCard	= ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		SkillCard	card		= null;

        // reset
        UIGrid      buffGird    = transform.Find("PurchaseBuff").GetComponent<UIGrid>();
        Util.ActiveChild(buffGird.transform, false);

        Transform   cloneBase   = transform.Find("SkillDesc");
        cloneBase.gameObject.SetActive(true);
        Util.ActiveChild(cloneBase, false);

        DesignSkill designSkill = null;
        // Slot i counts as bought when _dimensionFragmentPurchaseBuff[i] is true. The same index
        // picks the cost entries and the SkillDesc child label, so these lists must line up by
        // slot.
        for (int i = 0; i < designFragment._buffSkill.Count; ++i)
        {
            // 구매하지 않은 버프는 표시하지 않는다
            if (Global.Instance._GameData._dimensionFragmentPurchaseBuff[i] == false)
            {
                continue;
            }

            // Skills are looked up at level 1; a slot whose skill is missing is skipped and adds
            // nothing to the price.
            designSkill = TableManager.Instance.GetSkill(designFragment._buffSkill[i], 1);
            if (designSkill == null)
            {
                continue;
            }
            card                            = NGUITools.AddChild(buffGird.gameObject, skillCard).GetComponent<SkillCard>();
            card.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, null);

            tempLabel                       = cloneBase.GetChild(i).GetComponent<UILabel>();
            tempLabel.gameObject.SetActive(true);
		    tempLabel.text                  = designSkill.FunctionDescription();

            // 첫번째 버프의 비용을 표시한다
            if (_priceItemID == 0)
            {
                _priceItemID                = designFragment._buffCostType[i];
            }
            // For example, if slots 0 and 2 are bought at 300 and 500, _price is 800 and
            // _priceItemID comes from slot 0's cost type.
            _price                          += designFragment._buffCostValue[i];
        }
        buffGird.Reposition();

        // The price icon always comes from slot 0's cost item, not from _priceItemID.
        DesignItem item			            = TableManager.Instance.GetDesignItem(designFragment._buffCostType[0]);
        tempSprite                          = transform.Find("Price").GetComponent<UISprite>();
		tempSprite.atlas                    = ResManager.GetAtlas(item._roundFolder, item._roundAtlas);
        tempSprite.spriteName               = item._roundImage;

        tempLabel                           = transform.Find("Price").Find("Label").GetComponent<UILabel>();
        // N0 prints the sum with group separators and no decimals, for example 12500 as 12,500 in
        // an English culture.
        tempLabel.text                      = string.Format("{0:N0}", _price);
	}

	public override void Message (UIButton btn)
	{
        if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Ok"))
		{
			// The count of the stored price item must reach the summed price; otherwise message
			// 53503 is shown and the popup stays open.
			long price				= Global.Instance.GetInventory().GetItemCount(_priceItemID);
			if ( price < _price )
			{
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top, 1f);
				return;
			}

            PopupBattle         popup   	    = PopupManager.Instance.Show<PopupBattle>(
                PopupManager.PopupType.Battle, 
                Define.PopupAnimation.Open, 
                true);

            List<int>           enemyList   = new List<int>();
            enemyList.AddRange(_designFragment._monsterList);
                                popup.InitPopup(
                                _designFragment._id, 
                                enemyList, 
                                Battle.BattleType.Battle_DimensionFragment, 
                                0L, 0, null, _designFragment._defenseSkillID);

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
		}
	}
}
