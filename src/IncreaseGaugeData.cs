/*
 * Plain data pair of start and end values, with no behaviour of its own.
 */
using UnityEngine;

public class IncreaseGaugeData
{
	public float _start;
	public float _end;
}
