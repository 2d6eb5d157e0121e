/*
 * Receives a per-item scale and a vertical lift from the centered horizontal scroll manager, and
 * applies both to the rotation-controller transform rather than to the item's own transform.
 */
using UnityEngine;
using tangent.gamelib;

public class CenterSelectItem : MonoBehaviour
{
    public RectTransform i_rtfmRotController;

    private float i_fOriginY;

    public void SetScale(float fScale)
    {
        Vector3 vtScale = new Vector3(fScale, fScale, fScale);
        i_rtfmRotController.localScale = vtScale;
    }

    void Awake()
    {

    }

    void Start()
    {

    }

    public void AdjustPositionY(float fDeltaY)
    {
        Vector2 vtPosition = i_rtfmRotController.anchoredPosition;
        // Only y is replaced; x stays where the layout put it.
        vtPosition.y = i_fOriginY + fDeltaY;
        i_rtfmRotController.anchoredPosition = vtPosition;
    }
}
