/*
 * Shows a dungeon card with its icon and grade badge while the special-dungeon animation plays,
 * then closes itself. The art comes from the dungeon design and, above grade 1, from the grade
 * design. A Close button ends it early.
 */
using UnityEngine;

public class PopupFXSpecialDungeon : PopupBase
{
    public PopupFXSpecialDungeon()
    {
    }

    public void InitPopup(int dungeonID)
    {
        DesignDungeon design = TableManager.Instance.GetDungeon(dungeonID);

        UISprite icon = null;

        // The child names match the prefab as written, "Postion" included.
        icon = transform.Find("Postion").Find("Prefab_DungeonCard").Find("Icon").GetComponent<UISprite>();
        icon.atlas = ResManager.GetAtlas(design._folder, design._atlas);
        icon.spriteName = design._image;

        icon = transform.Find("Postion").Find("Prefab_DungeonCard").Find("Grade").GetComponent<UISprite>();

        // A grade of 1 or less hides the badge, and the grade table is not read.
        if (design._dungeonGrade <= 1)
        {
            icon.gameObject.SetActive(false);
        }
        else
        {
            // For grade 2 and above, the badge uses that grade row's folder, atlas and image.
            DesignDungeonGrade gradeDungeon = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
            icon.atlas = ResManager.GetAtlas(gradeDungeon._folder, gradeDungeon._atlas);
            icon.spriteName = gradeDungeon._image;
        }

        AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
        sequence.PlaySequence("Ani_Special_Dungeon", AnimationEnd);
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
