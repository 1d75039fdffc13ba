/*
 * Counts the users of a game object and destroys it once the last reference is released.
 */
using UnityEngine;

public class BattleSkillEffectRef : MonoBehaviour {
    public int _refCount = 0;

    public void AddRef()
    {
        ++_refCount;
    }

    /// <summary>
    /// Returns true and destroys the object, after adding a suffix to its name, when the count
    /// falls to zero or below.
    /// </summary>
    public bool RemoveRef()
    {
        --_refCount;
        if (_refCount <= 0)
        {
            this.gameObject.name = this.gameObject.name + " Destroy";
            GameObject.Destroy(this.gameObject);
            return true;
        }
        else
        {
            return false;
        }
    }
}
