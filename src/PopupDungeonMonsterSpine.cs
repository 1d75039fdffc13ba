/*
 * Plays the victory animation on the ObjectSpine of the same object at random intervals of 3 to 6
 * seconds, scheduling the next play after each one.
 */
using UnityEngine;

public class PopupDungeonMonsterSpine : MonoBehaviour {
    private ObjectSpine _objectSpine;

    void Awake()
    {
        _objectSpine = gameObject.GetComponent<ObjectSpine>();
        NextMotion();
    }

    private void NextMotion()
    {
        // 3~6초
        float time = Random.Range(3.0f, 6.0f);
        Invoke("SetMotion", time);
    }

    // 상태변경
    private void SetMotion()
    {
        _objectSpine.ChangeAnimation(ObjectSpine.Animation.victory, true);

        // 다시 예약
        NextMotion();
    }

}
