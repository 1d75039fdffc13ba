/*
 * Shows one of three child objects for the dimension cube menu entry: a lock with the required
 * honor rank, a not-yet-opened entry, or the cube itself. UpdateState chooses among them from the
 * player's honor rank, the opening tutorial and whether the player is in the other world.
 * OpenDimensionCube plays an unlock animation whose callback, EndOpenDimensionCube, runs
 * UpdateState again, checks the cube tutorial and hides the effect.
 */
using UnityEngine;

public class CompDimensionCube : MonoBehaviour
{	
	public CompDimensionCube() { }

	public void InitDimensionCube() {
		UpdateState();
	}

	/// <summary>
	/// The player's rank comes from the other-world honor point while in the other world, otherwise
	/// from the normal honor point. The config value is used both as the minimum rank index and as
	/// the id of the rank named on the lock label.
	/// </summary>
	public void UpdateState() {
		// 활성화 되는 종족 확인
		int honor		= int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_CUBE"));
		DesignHonor dh 	= TableManager.Instance.GetDesignHonor(honor);
		// 내 종족 확인
		DesignHonor l_dh  = null;
		if(Global.Instance._GameData._OtherWorld._isOtherWorld) {
			l_dh 		= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._OtherWorld._honorPoint);
		}
		else {
			l_dh 		= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}

		GameObject lockObj  = transform.FindChild("Lock").gameObject;
		GameObject cubeObj  = transform.FindChild("DimensionCube").gameObject;
		GameObject openObj  = transform.FindChild("OpenDimensionCube").gameObject;

		// 종족 ID 가 높을때
		if(l_dh._index < honor) {
			cubeObj.SetActive(false);
			openObj.SetActive(false);
			lockObj.SetActive(true);

			// 설절
			UILabel label 	= lockObj.transform.Find("Label").GetComponent<UILabel>();
			label.text		= string.Format(TableManager.String(50011), TableManager.String(dh._name) + " " + TableManager.String(dh._subName));
		}
		else {
			if(Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionCube_Open)) {
				cubeObj.SetActive(true);
				openObj.SetActive(false);

				// Cube Texture
				UISprite cubeSprite		= cubeObj.transform.Find("cube").Find("cube").GetComponent<UISprite>();
				cubeSprite.spriteName	= DesignCube.GetCubeMarkName(Global.Instance._GameData._dimensionCubePlayWeek);
			}
			else {
				cubeObj.SetActive(false);
				openObj.SetActive(true);
			}
			lockObj.SetActive(false);
		}
		
		// Runs after the branches above, so in the other world all three objects end up hidden,
		// whatever the rank.
		if(Global.Instance._GameData._OtherWorld._isOtherWorld) {
			cubeObj.SetActive(false);
			openObj.SetActive(false);
			lockObj.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the dimension cube.
	/// </summary>
	public void OpenDimensionCube() {

		GameObject openEffect = transform.FindChild("OpenEffect").gameObject;
		openEffect.SetActive(true);

		openEffect		= openEffect.transform.Find("Prefab_FX_LockOpen").gameObject;
		AnimationSequence ani = openEffect.AddComponent<AnimationSequence>();
		ani.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionCube );
	}

	/// <summary>
	/// Called by AnimationSequence when the unlock animation ends; obj's parent is deactivated so
	/// the effect is hidden again after the state refresh.
	/// </summary>
	public void EndOpenDimensionCube( GameObject obj ) {
		UpdateState();
		Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube);

		obj.transform.parent.gameObject.SetActive(false);
	}
}
