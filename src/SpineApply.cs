/*
 * Loads Spine skeleton data from an asset bundle into this object's SkeletonAnimation when none is
 * assigned, reinitialises it, resets the render queue through RenderQChanger if one is present,
 * and then removes this component 0.1 seconds later.
 */
using UnityEngine;
using Spine.Unity;

public class SpineApply : MonoBehaviour
{
	public string _assetBundle = string.Empty;
	public string _spineData = string.Empty;
	
	void Awake()
	{
		SkeletonAnimation skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		if (skeletonAnimation == null)
		{
			Invoke ("DestroySelf", 0.1f);
			return;
		}
		
		//로드된게 없으면 로드
		if (skeletonAnimation.skeletonDataAsset == null)
		{
			SkeletonDataAsset skeletonDataAsset = ResManager.GetSkeletonDataAsset(_assetBundle, _spineData);
			if (skeletonDataAsset != null)
			{
				skeletonAnimation.skeletonDataAsset = skeletonDataAsset;
				// The data asset was swapped, so the skeleton is rebuilt with the new data.
				skeletonAnimation.Initialize(true);
			}
			
			RenderQChanger changer = gameObject.GetComponent<RenderQChanger>();
			if (changer != null)
			{
				changer.InitRenderQueue();
				changer.Reset();
			}
		}
		
		Invoke ("DestroySelf", 0.1f);
	}
	
	void DestroySelf()
	{
		Destroy(this);
	}
}
