/*
 * Shows a dungeon card with its icon and grade badge while a fallen-dungeon animation plays, then
 * closes itself. The card art comes from the dungeon design and, when the grade is above 1, from
 * the grade design. A Close button ends it early.
 */
using UnityEngine;

public class PopupFXFallenDungeon : PopupBase
{
    public PopupFXFallenDungeon()
    {
    }

    public void InitPopup(int dungeonID)
    {
        DesignDungeon design = TableManager.Instance.GetDungeon(dungeonID);

        UISprite icon = null;

        // The child path uses the names as they appear in the prefab, "Postion" included; a lookup
        // that finds nothing would throw on GetComponent.
        icon = transform.Find("Postion").Find("Prefab_DungeonCard").Find("Icon").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(design._folder, design._atlas);
        icon.spriteName = design._image;

        icon = transform.Find("Postion").Find("Prefab_DungeonCard").Find("Grade").GetComponent<UISprite>();

        // A grade of 1 or less hides the badge, and no grade lookup is done.
        if (design._dungeonGrade <= 1)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            // For a grade of 2 or more, the badge sprite comes from that grade's own folder, atlas
            // and image.
            DesignDungeonGrade gradeDungeon = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
            icon.atlas = ResManager.GetAtlas(gradeDungeon._folder, gradeDungeon._atlas);
            icon.spriteName = gradeDungeon._image;
        }
                
        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Fallen_Dungeon", AnimationEnd);
    }
    
    private void AnimationEnd(GameObject obj)
    {
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
