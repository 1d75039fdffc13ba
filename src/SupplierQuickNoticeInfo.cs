/*
 * Shows a quick notice about an essence production. InitInfo writes the reward text, wires the
 * buttons and plays the show animation, and the notice then closes itself three seconds later.
 * Closing plays a close animation, then destroys the object and removes it from QuickNotice.
 */
using UnityEngine;

public class SupplierQuickNoticeInfo : MonoBehaviour {
    private int _essenceId;

    private bool _isClose = false;


    public void InitInfo(long idx, int essenceId)
    {
        _essenceId = essenceId;

        DesignEssenceProduction essenceData = TableManager.Instance.getEssenceProduction(_essenceId);
        transform.Find("Root").Find("RewardLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102659), string.Format("{0} {1}", string.Format(TableManager.String(102113), essenceData._level), TableManager.String(essenceData._name)));

        SceneDirector.BuildButtonMessage(gameObject, this, "Message");

        AnimationSequence popup = gameObject.AddComponent<AnimationSequence>();
        popup.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
    }

    private void EndShow(GameObject obj)
    {
        Invoke("ClosePopup", 3.0f);
    }

    // 팝업 경보창 닫기
    private void ClosePopup()
    {
        // Stops a second close when a button press and the three-second timer both fire.
        if (_isClose)
            return;
        _isClose = true;

        AnimationSequence popup = gameObject.AddComponent<AnimationSequence>();
        popup.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
    }

    private void EndClose(GameObject obj)
    {
        // Destroy takes effect at the end of the frame, so the reference is still valid for the
        // removal.
        Destroy(gameObject);
        QuickNotice.Remove(gameObject);
    }

    private void Message(UIButton btn)
    {
        // 닫기버튼
        if (btn.gameObject.name.Equals("Close"))
        {
            ClosePopup();
        }
        // 미션 버튼
        else if (btn.gameObject.name.Equals("GotoMission"))
        {
            ClosePopup();
        }
    }
}
