/*
 * Scales every particle system under this object, including inactive ones, by one factor.
 */
using UnityEngine;

public class ParticleScaling : MonoBehaviour
{
	public void SetScale(float scale)
	{
		ParticleSystem[] particleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);

		foreach (ParticleSystem ps in particleSystems)
		{
			ParticleSystem.MainModule mm = ps.main;
			mm.scalingMode = ParticleSystemScalingMode.Hierarchy;

			ParticleSystemRenderer r = ps.GetComponent<ParticleSystemRenderer>();
			if (r)
			{
				// Renderer scales and start speeds are multiplied, so repeated calls compound:
				// SetScale(2) twice turns a start speed of 5 into 20. Each particle transform's
				// localScale, by contrast, is set from this object's own scale.
				r.lengthScale *= scale;
				r.velocityScale *= scale;
			}

			ParticleSystem.MinMaxCurve startSpeedMM = mm.startSpeed;
			startSpeedMM.constant *= scale;
			startSpeedMM.constantMin *= scale;
			startSpeedMM.constantMax *= scale;
			mm.startSpeed = startSpeedMM;

			ps.transform.localScale = new Vector3(
				this.transform.localScale.x * scale,
				this.transform.localScale.y * scale,
				this.transform.localScale.z * scale
			);			
		}
	}
}
