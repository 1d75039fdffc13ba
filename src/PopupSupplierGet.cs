/*
 * Plays an occupy animation that shows the supplier's icon and the amount of its item gained. When
 * the animation ends, it requests the essence's data if the index is positive, then closes.
 */
using UnityEngine;

public class PopupSupplierGet : PopupBase
{
    /// <summary>
    /// Zero means that no essence request is sent when the animation ends.
    /// </summary>
    private long _essenceIdx = 0;

	public PopupSupplierGet()
    {
    }

    public void InitPopup(int essenceId, long count, long essenceIdx)
    {
        _essenceIdx = essenceIdx;
        DesignEssenceProduction design = TableManager.Instance.getEssenceProduction(essenceId);

        Transform posDungeonIcon = transform.Find("back").Find("DungeonIconPosition");
        // Clears the placeholder sprite so only the added supplier icon shows there.
        posDungeonIcon.GetComponent<UISprite>().spriteName = string.Empty;

        GameObject prefab = ResManager.GetObject("World/", "Prefab_AreaSupplier");
        GameObject icon = NGUITools.AddChild(posDungeonIcon.gameObject, prefab);

        design.UpdateIcon(icon.transform.Find("Supplier"));

        Transform text_line = transform.Find("text_line_mid");

        Transform itemlabel = text_line.Find("StaticLabel");
        DesignItem itemdata = TableManager.Instance.GetDesignItem(design._itemType);
        UISprite itemicon = itemlabel.Find("Icon").GetComponent<UISprite>();
        itemicon.atlas = ResManager.GetAtlas(itemdata._folder, itemdata._atlas);
        itemicon.spriteName = itemdata._image;
        itemlabel.Find("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", count);

        // A count of zero or less hides the item label.
        if (1 > count)
        {
            itemlabel.gameObject.SetActive(false);
        }

        AnimationSequence seq = gameObject.AddComponent<AnimationSequence>();
        // AnimationEnd runs when the sequence finishes and is the path that closes the popup.
        seq.PlaySequence("Ani_Dungeon_Occupy", AnimationEnd);
    }

    private void AnimationEnd(GameObject obj)
    {
        // For a non-positive index no request is sent, but the popup still closes.
        if (0 < _essenceIdx)
        {
            WWWGetEssence wwwGetEssence = WebConnector.Instance.Add<WWWGetEssence>();
            wwwGetEssence._inputParam._idxList.Add(_essenceIdx);
            wwwGetEssence._inputParam._openPopup = true;
            wwwGetEssence.isCreateIndicator = true;
            wwwGetEssence.Req();
        }

        PopupManager.Instance.Close(gameObject);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))              // Close
        {
            PopupManager.Instance.Close(gameObject);
        }
    }
}
