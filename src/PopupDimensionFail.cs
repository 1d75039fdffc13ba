/*
 * Shows a failure message from the string table and, when No or Close is pressed, starts the
 * dimension tower's next effect and closes itself.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class PopupDimensionFail : PopupBase
{

    public PopupDimensionFail()
    {
    }

    public void InitPopup()
    {
        // 안됩니다.
        transform.Find("Label").GetComponent<UILabel>().text = TableManager.String(64314);
    }

    public override void Message(UIButton btn)
    {
        // No버튼 또는 Close버튼 클릭
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            // Called before the close request, so the next effect starts first.
            DimensionTowerScene.NextShowEffect();
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

}
