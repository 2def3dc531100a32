/*
 * Copies the inspector-set sortingOrder to this object's Renderer once, at Start, and does nothing
 * if there is no Renderer.
 */
using UnityEngine;

public class RendererSortLayerScript : MonoBehaviour
{
    public int sortingOrder;

    void Start()
    {
        Renderer target = GetComponent<Renderer>();
        if (target != null)
        {
            target.sortingOrder = sortingOrder;
        }
    }
}
