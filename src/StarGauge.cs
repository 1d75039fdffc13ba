using UnityEngine;

/// <summary>
/// Gauge of one dungeon stat (size, style, resource, relic): how far the stat at the current
/// extend level is towards its value at the highest extend level, with the value in "Label".
/// </summary>
public class StarGauge : MonoBehaviour
{
	/// <summary>
	/// The stat (of statType) is baseValue + extend * growValue, up to maxExtend.
	/// </summary>
	public void SetGauge(DesignDungeonStat.StatType statType, int extend, int maxExtend, int baseValue, int growValue)
	{
		int value = baseValue + extend * growValue;
		int maxValue = baseValue + maxExtend * growValue;

		UIProgressBar bar = GetComponent<UIProgressBar>();
		if (bar != null)
		{
			bar.value = (maxValue > 0) ? Mathf.Clamp01((float)value / maxValue) : 0f;
		}

		Transform label = transform.Find("Label");
		if (label != null)
		{
			label.GetComponent<UILabel>().text = value.ToString();
		}
	}
}
