/*
 * Plays a "collapse" effect for one of the player's dungeons, then opens that dungeon's detail
 * popup. InitPopup stores the dungeon index, sets the icon from the dungeon's design record and
 * starts the animation. When the sequence finishes, AnimationEnd looks the dungeon up again by the
 * stored index, opens the popup that matches its type on the State tab, and closes this popup.
 */
using UnityEngine;

public class PopupFXDungeonEventCollapse : PopupBase
{
    /// <summary>
    /// Written by InitPopup and read back in AnimationEnd, so InitPopup has to be called first.
    /// </summary>
    private long _idx;
    
    public PopupFXDungeonEventCollapse()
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
        sequence.PlaySequence("Ani_DungeonEvent_Collapse", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_idx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();

        // Normal and Special open PopupDungeon, and Fortress opens PopupDungeonFortress. Any other
        // type opens nothing, and this popup still closes.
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
