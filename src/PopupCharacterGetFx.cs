/*
 * Plays a one-shot Spine effect over the popup's background, then closes itself and has the linked
 * character popup show its result.
 */
using UnityEngine;

public class PopupCharacterGetFx : PopupBase {

	PopupCharacterGet _popupCharacterGet;

	public PopupCharacterGetFx() {

	}

	public void InitPopup(PopupCharacterGet popupCharacterGet) {
		// Kept so CompleteSpine can hand control back; if null, the popup only closes.
		_popupCharacterGet = popupCharacterGet;
		UISprite sprite = transform.Find("Background").GetComponent<UISprite>();
		GameObject bundleItem = ResManager.GetObject("FxData/Character_Get/", "Prefab_Fx_Character_Get");
		GameObject fxItem = NGUITools.AddChild(gameObject, bundleItem);
		fxItem.name = "FxCharacterGet";
		fxItem.transform.localScale = new Vector3(360f, 360f, 360f);

		Spine.Unity.SkeletonAnimation anim = fxItem.GetComponent<Spine.Unity.SkeletonAnimation>();
		// Hooked before SetAnimation so the single non-looping "idle" play ends in CompleteSpine.
		anim.state.Complete +=CompleteSpine;
		anim.gameObject.AddComponent<SpineSoundAttach>();
		anim.state.ClearTrack(0);
		anim.state.SetAnimation(0, "idle", false);
		TargetRenderQChanger q = fxItem.GetComponent<TargetRenderQChanger>();
		// Orders the effect's rendering relative to the Background sprite.
		q.SetTarget(sprite, 1);
	}

	public override void Message(UIButton btn) {

	}

	public void CompleteSpine(Spine.TrackEntry trackEntry) {
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		if(_popupCharacterGet != null)
			_popupCharacterGet.ShowResult();
	}
}
