/*
 * Shows a short union notice with a message chosen by type and the union's icon, plays a show
 * animation, and closes itself three seconds later. Closing plays a close animation, then destroys
 * the object and removes it from QuickNotice. The Close and GotoUnion buttons trigger the same
 * close early, and GotoUnion also opens the union popup. _isClose makes sure the close animation
 * plays only once, whether the timer or a button gets there first.
 */
using UnityEngine;

public class UnionQuickNoticeData
{
	public int _type;
	public int _unionId;
}

public class UnionQuickNoticeInfo : MonoBehaviour
{
	private bool _isClose = false;

    public void InitInfo(int type, int unionId)
    {
        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        UILabel label = transform.Find("Root").Find("Desc").GetComponent<UILabel>();

        // Type values other than 1 and 2 leave the label's prefab text unchanged.
        if (type == 1)
        {
            label.text = TableManager.String(90308);
        }
        else if (type == 2)
        {
            label.text = TableManager.String(90309);
        }

        UISprite unionIcon = transform.Find("Root").Find("UnionIcon").GetComponent<UISprite>();
        DesignUnion designUnion = TableManager.Instance.GetDesignUnion(unionId);

        // If the union id has no design entry, the prefab icon is kept.
        if (designUnion != null)
        {
            unionIcon.atlas = ResManager.GetAtlas(designUnion._folder, designUnion._atlas);
            unionIcon.spriteName = designUnion._image;
        }

        AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
        anim.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
    }

    void EndShow(GameObject obj)
    {
        // The three-second timer starts only after the show animation finishes.
        Invoke("ClosePopup", 3.0f);
    }

    void ClosePopup()
    {
        // A button press followed by the timer, or a second press, would otherwise start the close
        // animation again.
        if (_isClose == true)
        {
            return;
        }

        _isClose = true;

        AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
        anim.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
    }

    void EndClose(GameObject obj)
    {
        // Destroy takes effect at the end of the frame, so gameObject is still a valid reference
        // when it is removed from QuickNotice.
        Destroy(gameObject);
        QuickNotice.Remove (gameObject);
    }

	void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            ClosePopup();
        }
        else if (btn.gameObject.name.Equals("GotoUnion"))
        {
            ClosePopup();

            PopupUnion_New popup = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open, true);
            popup.InitPopup();
        }
    }
}
