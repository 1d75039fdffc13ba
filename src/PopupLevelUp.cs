/*
 * Shows a one-shot result popup for a dungeon level-up, remodel or occupation, a town or agit
 * level-up, or a character promotion. Each public entry point looks up design data, fills the
 * three text lines under "text_line_mid", sets an icon through the matching ChangeIcon overload,
 * and starts a named animation. When that animation finishes, AnimationEnd reads the flags the
 * entry point set to run follow-up work, then closes this popup. The flags are set but never
 * cleared, so they hold for the popup's whole life.
 */
using UnityEngine;

public class PopupLevelUp : PopupBase 
{
    /// <summary>
    /// Set only by DungeonOccupy; makes AnimationEnd call WorldScene.NextShowEffect.
    /// </summary>
    private bool _isNextWorldSceneShowEffect = false;
    /// <summary>
    /// Set by CharacterPromotion; makes AnimationEnd also close the CharacterPromotion popup before
    /// closing this one.
    /// </summary>
    private bool _isCharacterPromotion = false;
    /// <summary>
    /// Set together with _dungeonIdx by DungeonOccupy, so AnimationEnd can reopen the occupied
    /// dungeon's detail popup after the animation.
    /// </summary>
    private bool _isDungeonOccupy = false;
    private long _dungeonIdx = 0;

    public PopupLevelUp() : base()
    {
    }

    public void DungeonLevelUp(long dungeonIdx)
    {
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);

        string label1 = TableManager.String(59004);
        // The inner format builds the grade's _nameLabel, then the localized dungeon name, then
        // "[-]", NGUI's colour-reset tag. The outer table string receives that as its first
        // argument and dungeon._extend as its second.
        string label2 = string.Format(TableManager.String(59007), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), designDungeonGrade._nameLabel), dungeon._extend);
        string label3 = string.Empty;

        ChangeIcon(designDungeon);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Dungeon_LevelUp");
    }

    public void DungeonRemodel(long dungeonIdx)
    {
        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);

        string label1 = TableManager.String(59005);
        // Built the same way as DungeonLevelUp; only the string ids and the animation name differ.
        string label2 = string.Format(TableManager.String(59009), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), designDungeonGrade._nameLabel), dungeon._extend);
        string label3 = string.Empty;

        ChangeIcon(designDungeon);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Dungeon_Remodeling");
    }

    public void DungeonOccupy(long dungeonIdx)
    {
        // State is stored before the lookups because AnimationEnd runs later and needs both the
        // flag and the index.
        _isDungeonOccupy = true;
        _dungeonIdx = dungeonIdx;
        _isNextWorldSceneShowEffect = true;

        Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        DesignDungeon designDungeon = dungeon.GetDesignDungeon();
        DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);

        string label1 = string.Empty;
        string label2 = string.Empty;
        // Unlike the other dungeon cases, only the third line is filled and the first two stay
        // empty.
        string label3 = string.Format(TableManager.String(59010), string.Format("{1}{0}[-]", TableManager.String(designDungeon._name), designDungeonGrade._nameLabel), dungeon._extend);

        ChangeIcon(designDungeon);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Dungeon_Occupy");
    }

    public void TownLevelUp()
    {
        // The town id comes from the inventory's town state, and its design row supplies both the
        // name and the icon.
        DesignTown designTown = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);

        string label1 = TableManager.String(59001);
        string label2 = string.Format(TableManager.String(59003), TableManager.String(designTown._name));
        string label3 = string.Empty;

        ChangeIcon(designTown);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Town_LevelUp");
    }

    public void AgitLevelUp()
    {
        // Reuses the town table, but indexes it by the agit's level rather than by a town id, and
        // plays the town level-up animation.
        DesignTown designTown = TableManager.Instance.GetTown(Global.Instance._GameData._agit._data._level);

        string label1 = TableManager.String(106838);
        string label2 = string.Format(TableManager.String(106839), TableManager.String(designTown._name));
        string label3 = string.Empty;

        ChangeIcon(designTown);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Town_LevelUp");
    }

    public void CharacterPromotion(long characterIdx)
    {
        _isCharacterPromotion = true;

        Character character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(characterIdx);
        DesignCharacter designCharacter = character.getDesignData();
        // This lookup may return null; both label2 assignments below handle that case.
        DesignCharacterGrade designCharacterGrade = TableManager.Instance.GetDesignCharacterGrade(character._grade);

        string label1 = TableManager.String(59006);
        // This unformatted fallback stays only when the grade lookup returns null;
        // the grade name is then left empty.
        string label2 = string.Format(TableManager.String(59008), designCharacterGrade != null ? TableManager.String(designCharacterGrade._name) : string.Empty, TableManager.String(designCharacter._name));

        // With a grade, the character name is recoloured as _nameLabel + name + "[-]" and replaces
        // the plain version built above.
        if (designCharacterGrade != null)
            label2 = string.Format(TableManager.String(59008), TableManager.String(designCharacterGrade._name), string.Format("{1}{0}[-]", TableManager.String(designCharacter._name), designCharacterGrade._nameLabel));

        string label3 = string.Empty;

        ChangeIcon(designCharacter);
        ChangeLabel(label1, label2, label3);
        PlayAnimation("Ani_Character_Upgrade");
    }

    void ChangeIcon(DesignDungeon designDungeon)
    {
        // Dungeon icon drawing is handed to DesignDungeon.SetDungeonIcon on the
        // "DungeonIconPosition" sprite under "back".
        UISprite title = transform.Find("back").Find("DungeonIconPosition").GetComponent<UISprite>();
        designDungeon.SetDungeonIcon(title, null);
    }

    void ChangeIcon(DesignTown designTown)
    {
        UISprite title = transform.Find("back").Find("IconPosition").GetComponent<UISprite>();
        // The atlas is loaded from the row's folder and atlas fields, then the sprite is picked by
        // name from it.
        title.atlas = ResManager.GetAtlas(designTown._folder, designTown._atlas);
        title.spriteName = designTown._image;
    }

    void ChangeIcon(DesignCharacter designCharacter)
    {
        UISprite title = transform.Find("text_line_mid").GetComponent<UISprite>();
        UIWidget icon = transform.Find("back").Find("CharacterIconPosition").GetComponent<UIWidget>();

        // The character icon is a Spine prefab added as a child of the CharacterIconPosition
        // widget. It is initialized in its idle animation with the text_line_mid sprite and scaled
        // to the widget's width.
        GameObject objectSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
        GameObject spineObject = NGUITools.AddChild(icon.gameObject, objectSpine);
        ObjectSpine spine = spineObject.GetComponent<ObjectSpine>();
        spine.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.idle, title);
        spine.SetRenderQValue(2);
        spine.SetScaleSquare(icon.width);
    }

    void ChangeLabel(string label1, string label2, string label3)
    {
        // Each label is looked up by path, so Label1, Label2 and Label3 must exist under
        // text_line_mid. Otherwise Find returns null and GetComponent throws.
        UILabel label = transform.Find("text_line_mid").Find("Label1").GetComponent<UILabel>();
        label.text = label1;

        label = transform.Find("text_line_mid").Find("Label2").GetComponent<UILabel>();
        label.text = label2;

        label = transform.Find("text_line_mid").Find("Label3").GetComponent<UILabel>();
        label.text = label3;
    }
    void PlayAnimation(string aniName)
    {
        // Each call adds a new AnimationSequence component; AnimationEnd is the completion
        // callback.
        AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
        seq.PlaySequence(aniName, AnimationEnd);
    }

    /// <summary>
    /// The GameObject parameter only matches the callback signature and is not read.
    /// </summary>
    void AnimationEnd(GameObject obj = null)
    {
        if (_isNextWorldSceneShowEffect)
        {
            WorldScene.NextShowEffect();
        }
        
        if (_isCharacterPromotion)
        {
            PopupManager.Instance.Close(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Close);
        }

        if(_isDungeonOccupy)
        {
            // The detail popup opens only when _effectAfterOccupyDungeonIdx is below 1, for
            // example 0. Normal and Special dungeons open PopupDungeon, Fortress opens
            // PopupDungeonFortress, both on the State tab. Any other type opens nothing.
            if( Global.Instance._GameData._effectAfterOccupyDungeonIdx < 1 )
            {
                Dungeon dungeon = Global.Instance.GetInventory().GetDungeon(_dungeonIdx);
                DesignDungeon designDungeonType = dungeon.GetDesignDungeon();

                if( designDungeonType._type == DesignDungeon.Type.Normal
                    || designDungeonType._type == DesignDungeon.Type.Special
                )
                {
                    PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
                    popup.InitPopup(_dungeonIdx, false, PopupDungeon.Tab.State);
                }
                else if( designDungeonType._type == DesignDungeon.Type.Fortress )
                {
                    PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open, true);
                    popup.InitPopup(_dungeonIdx, false, PopupDungeonFortress.Tab.State);
                }
            }
        }

        // Runs last whatever the flags are, closing this popup without animation.
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
    }

    public override void Message(UIButton btn)
    {
        if (btn.name.Equals("Close"))
        {
        }
    }
}
