/*
 * Finds a scene object of type T on first access and caches it; logs and returns null if none
 * exists.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	public Singleton () { }
	
	protected static T instance;
	public static T GetInstance{
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(T)) as T;
				if(instance == null) {
					Log.Normal("Nothing" + instance);
					return null;
				}
			}
			return instance;
		}
	}
}
