/*
 * Plain data row mapping a point-gap range and type to points gained.
 */
using UnityEngine;

public class DesignHonorPoint
{
	public int _index;
	public int _type;
	public int _pointGapMin;
	public int _pointGapMax;
	public int _getPoint;
}
