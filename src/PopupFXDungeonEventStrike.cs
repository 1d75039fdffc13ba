/*
 * Plays a "strike" effect for one of the player's dungeons, then opens that dungeon's detail
 * popup. InitPopup keeps the dungeon index, sets the icon from the design record and starts the
 * animation. The completion callback looks the dungeon up again by that index, opens the
 * type-specific popup on its State tab, and closes this popup.
 */
using UnityEngine;

public class PopupFXDungeonEventStrike : PopupBase
{
    /// <summary>
    /// Filled by InitPopup and used only in AnimationEnd to look the dungeon up again.
    /// </summary>
    private long _idx;
    
    public PopupFXDungeonEventStrike()
    {
    }

    public void InitPopup(long dungeonIdx)
    {
        _idx = dungeonIdx;
        
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();

        UISprite sprite = transform.Find("IconPosition").GetComponent<UISprite>();
        designDungeon.SetDungeonIcon(sprite);

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_DungeonEvent_Strike", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_idx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();

        // For Normal and Special types the shared dungeon popup opens, and Fortress has its own.
        // Any other type falls through and only closes this popup.
        if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
        {
            PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
            popup.InitPopup(_idx, true, PopupDungeon.Tab.State);
        }
        else if (designDungeon._type == DesignDungeon.Type.Fortress)
        {
            PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
            popup.InitPopup(_idx, true, PopupDungeonFortress.Tab.State);
        }

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {

    }
}
