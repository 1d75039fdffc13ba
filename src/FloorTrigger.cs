using UnityEngine;


// 층에 대한 트리거 이벤트
public class FloorTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider col)
    {
        // 던전 cll 에 대해서만 작동
        if (!col.gameObject.tag.Equals("DimensionTower"))
            return;

        DimensionFloor dimensionFloor = col.transform.parent.GetComponent<DimensionFloor>();
        if (dimensionFloor != null)
            dimensionFloor.FloorTrigger(true);
    }

    void OnTriggerExit(Collider col)
    {
        // 던전 cll 에 대해서만 작동
        if (!col.gameObject.tag.Equals("DimensionTower"))
            return;

        DimensionFloor dimensionFloor = col.transform.parent.GetComponent<DimensionFloor>();
        if (dimensionFloor != null)
            dimensionFloor.FloorTrigger(false);
    }
}
