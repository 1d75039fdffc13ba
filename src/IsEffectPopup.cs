/*
 * Its Awake is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class IsEffectPopup : MonoBehaviour 
{
	void Awake()
	{
	}
}
