/*
 * Same lock, open and unlocked logic as the dimension cube entry, for the dimension tower, but
 * gated by the MENUOPEN_DIMENSION config and the DimensionTower_Open tutorial, with no per-week
 * sprite.
 */
using UnityEngine;

public class CompDimensionTower : MonoBehaviour
{
	// constructor
	public CompDimensionTower()
	{	
	}

	public void InitDimensionTower(){
		UpdateState();
    }
    
    /// <summary>
    /// Compares the player's honor rank index, taken from the other-world point while in the other
    /// world, with the config value; below it, the lock label names the required rank.
    /// </summary>
    public void UpdateState(){
        int DimensionId = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_DIMENSION"));
        DesignHonor dHonor = TableManager.Instance.GetDesignHonor(DimensionId);

        DesignHonor workHonor = null;
		if(Global.Instance._GameData._OtherWorld._isOtherWorld) {
			workHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._OtherWorld._honorPoint);
		}
		else {
	        workHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		}
        
        GameObject lockObj = transform.FindChild("Lock").gameObject;
        GameObject dimensionObj = transform.FindChild("DimensionTower").gameObject;
		GameObject openObj = transform.FindChild("OpenDimensionTower").gameObject;
        
        // 종족 ID 가 높을때
        if(workHonor._index < DimensionId){
            dimensionObj.SetActive(false);
			openObj.SetActive(false);
            lockObj.SetActive(true);
            
            // 설정
            UILabel label = lockObj.transform.Find("Label").GetComponent<UILabel>();
            label.text = string.Format(TableManager.String(50011), TableManager.String(dHonor._name) + " " + TableManager.String(dHonor._subName));
        }else{
			if(Tutorial.IsTutorialComplete(DesignTutorial.Group.DimensionTower_Open)) {
				dimensionObj.SetActive(true);
				openObj.SetActive(false);
			}
			else {
				dimensionObj.SetActive(false);
				openObj.SetActive(true);
			}
            lockObj.SetActive(false);
        }

		// Applied last, so in the other world the entry is always fully hidden.
		if(Global.Instance._GameData._OtherWorld._isOtherWorld) {
			dimensionObj.SetActive(false);
			openObj.SetActive(false);
			lockObj.SetActive(false);
		}
    }

	public void OpenDimensionTower() {
		GameObject openEffect = transform.FindChild("OpenEffect").gameObject;
		openEffect.SetActive(true);
		
		openEffect		= openEffect.transform.Find("Prefab_FX_LockOpen").gameObject;
		AnimationSequence ani = openEffect.AddComponent<AnimationSequence>();
		ani.PlaySequence("Ani_FX_RankingOpen", EndOpenDimensionTower );
	}

	/// <summary>
	/// Animation callback: refreshes the state, runs the tower tutorial check and deactivates the
	/// parent of the finished effect object.
	/// </summary>
	public void EndOpenDimensionTower( GameObject obj ) {
		UpdateState();
		Tutorial.CheckTutorial(DesignTutorial.Group.DimensionTower);

		obj.transform.parent.gameObject.SetActive(false);
	}
}
