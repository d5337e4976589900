using UnityEngine;

/// <summary>
/// 皮肤滑动列表: its object also holds ShopContent, whose items are its children in skin order.
/// </summary>
public class PageView : MonoBehaviour
{
    public void invisibleLock(int index)
    {
        transform.GetChild(index).Find("lock").gameObject.SetActive(false);
    }
}
