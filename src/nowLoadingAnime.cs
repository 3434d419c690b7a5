using UnityEngine;

/// <summary>
/// 自分自身をクルクル回すだけ
/// </summary>
public class nowLoadingAnime : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, -1) * 80 * Time.deltaTime);
    }
}
