/*
 * Parents a returned item under this place at its origin, scale reset.
 */
using UnityEngine;

public class Place : MonoBehaviour
{
    public void ReturnItem(Collectable item)
    {
        item.transform.SetParent(transform);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
    }
}
