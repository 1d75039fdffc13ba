/*
 * Plays an "attacked" effect for one of the player's dungeons, then opens that dungeon's detail
 * popup. InitPopup stores the dungeon index, sets the dungeon's icon from its design record and
 * starts the animation. When the sequence finishes, AnimationEnd looks the dungeon up again by the
 * stored index and opens the popup that matches its design type on the State tab. It then calls
 * WorldScene.NextShowEffect and closes this popup.
 */
using UnityEngine;

public class PopupFXDungeonEventAttacked : PopupBase
{
    /// <summary>
    /// Set by InitPopup and read by AnimationEnd, so InitPopup must run before the animation
    /// callback can find the dungeon.
    /// </summary>
    private long _idx;

    public PopupFXDungeonEventAttacked()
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
        // AnimationEnd is only reached through this callback, so the follow-up popup opens only
        // once the sequence has played.
        sequence.PlaySequence("Ani_DungeonEvent_Attacked", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_idx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();

        // Normal and Special share PopupDungeon, and Fortress uses its own popup. Any other type
        // opens nothing but still closes this popup below.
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

        // This runs whatever the dungeon type, before this popup is closed.
        WorldScene.NextShowEffect();

        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {

    }
}
