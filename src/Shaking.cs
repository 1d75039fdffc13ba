using UnityEngine;

/// <summary>
/// Shakes its object (the camera) around its resting position for a while; frozen axes stay still.
/// </summary>
public class Shaking : MonoBehaviour
{
	private bool _freezeX;
	private bool _freezeY;
	private bool _freezeZ;
	private float _remainTime;
	private float _power;
	private Vector3 _origin;
	private bool _isShaking;

	public void Freeze(bool x, bool y, bool z)
	{
		_freezeX = x;
		_freezeY = y;
		_freezeZ = z;
	}

	/// <summary>
	/// Shakes for time seconds by up to power units.
	/// </summary>
	public void StartShaking(float time, float power)
	{
		if (!_isShaking)
		{
			_origin = transform.localPosition;
		}
		_isShaking = true;
		_remainTime = time;
		_power = power;
	}

	void Update()
	{
		if (!_isShaking)
			return;

		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0f)
		{
			_isShaking = false;
			transform.localPosition = _origin;
			return;
		}

		Vector3 pos = _origin;
		if (!_freezeX) pos.x += Random.Range(-_power, _power);
		if (!_freezeY) pos.y += Random.Range(-_power, _power);
		if (!_freezeZ) pos.z += Random.Range(-_power, _power);
		transform.localPosition = pos;
	}
}
