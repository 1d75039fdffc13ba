/*
 * Fills a reset-confirmation popup's price labels and handles its buttons. On Ok, it asks any open
 * Industry popup to run OnReset and then closes itself. No and Close only close the popup.
 */
using UnityEngine;

public class PopupIndustryReset : PopupBase
{
	public void InitPopup(int count, int price) {
        Transform stoneTr = transform.Find("Price");
        UILabel count_label = stoneTr.Find("Label1").GetComponent<UILabel>();

        // A count of -1 shows the lock text (61079) instead of putting the count into format
        // 61078.
        if (count == -1)
            count_label.text = TableManager.String(61079); // 잠금이라는 문구
        else
            count_label.text = string.Format(TableManager.String(61078), count);

        UILabel price_label = stoneTr.Find("Label2").GetComponent<UILabel>();
        // The label's current text is the format pattern, so the price fills its placeholder; once
        // filled, a second call has no placeholder left to fill.
        price_label.text = string.Format(price_label.text, price);
    }

	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Ok")) {
			// 리셋 리로드
			GameObject popupIndustry = PopupManager.Instance.GetPopup(PopupManager.PopupType.Industry);
			// With no Industry popup open, the reset is skipped but this popup still closes.
			if(null != popupIndustry) {
				PopupIndustry popupScript = popupIndustry.GetComponent<PopupIndustry>();
				popupScript.OnReset();
			}
			// 닫기
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
