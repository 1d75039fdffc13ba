using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays queued gauge fills on the slider it sits on, one segment after another; each segment that
/// ends full (a level up) shows the level-up effect at the given effect position.
/// </summary>
public class IncreaseGauge : MonoBehaviour
{
	/// <summary>
	/// Gauge units filled per second.
	/// </summary>
	private const float SPEED = 1.0f;

	private List<IncreaseGaugeData> _dataList = new List<IncreaseGaugeData>();
	private UISlider _slider;
	private GameObject _effectPos;
	private GameObject _effectPrefab;
	private int _index;
	private float _value;
	private bool _isPlay;

	public void Clear()
	{
		_dataList.Clear();
		_index = 0;
		_isPlay = false;
	}

	public void AddData(IncreaseGaugeData data)
	{
		_dataList.Add(data);
	}

	public void StartIncrease(GameObject effectPos, GameObject effectPrefab)
	{
		_slider = GetComponent<UISlider>();
		_effectPos = effectPos;
		_effectPrefab = effectPrefab;
		_index = 0;
		_isPlay = _dataList.Count > 0;
		if (_isPlay)
		{
			_value = _dataList[0]._start;
			_slider.value = _value;
		}
	}

	void Update()
	{
		if (!_isPlay)
			return;

		IncreaseGaugeData data = _dataList[_index];
		_value = Mathf.Min(data._end, _value + SPEED * Time.deltaTime);
		_slider.value = _value;
		if (_value < data._end)
			return;

		if (data._end >= 1.0f && _effectPos != null && _effectPrefab != null)
		{
			NGUITools.AddChild(_effectPos, _effectPrefab);
		}

		++_index;
		if (_index >= _dataList.Count)
		{
			_isPlay = false;
			return;
		}
		_value = _dataList[_index]._start;
		_slider.value = _value;
	}
}
