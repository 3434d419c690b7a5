// Object pool: copies of one prefab kept under a parent; GetInstance reuses an inactive copy before making a new one.
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    private GameObject prefab;
    private GameObject parent;
    private readonly List<GameObject> objects = new List<GameObject>();

    public void setObjectPool(GameObject prefab, GameObject parent)
    {
        this.prefab = prefab;
        this.parent = parent;
    }

    // An active copy under the parent: a pooled one that has left (deactivated; a chara hidden while it plays keeps its focus and stays taken), or a new one.
    public GameObject GetInstance()
    {
        objects.RemoveAll(x => x == null);
        foreach (GameObject obj in objects)
        {
            if (obj.activeSelf) continue;
            chara c = obj.GetComponent<chara>();
            if (c == null || !c.isFocus)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        GameObject newObj = Instantiate(prefab, parent.transform, false);
        newObj.SetActive(true);
        objects.Add(newObj);
        return newObj;
    }
}
