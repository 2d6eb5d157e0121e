using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical list that sizes its content holder to fit the grid's children.
/// </summary>
public class VScrollPanelManager : MonoBehaviour
{
    public RectTransform ITEM_HOLDER_RECT;
    public GridLayoutGroup GRID;

    private int m_nItemCount = 0;

    void Start()
    {
        // Counts children already placed in the scene, so the holder fits them without calls to
        // AddItem.
        ApplyPreInsertItem();
    }
    private void ApplyPreInsertItem()
    {
        m_nItemCount = GRID.transform.childCount;

        // 개수 추가에 따라 내부 컨텐츠 사이즈 조절
        AdjustPanelSize();
    }

    public void RemoveAll()
    {
        // 아이템을 담고 있던 GridTransform 하위의 모든 자식 삭제
        Transform tfmGrid = GRID.transform;
        int nCountChild = tfmGrid.childCount;
        // Removed from the last index down so GetChild indices stay valid.
        while (nCountChild > 0)
        {
            nCountChild--;

            Transform child = tfmGrid.GetChild(nCountChild);
            child.SetParent(null);
            DestroyImmediate(child.gameObject);
        }

        m_nItemCount = 0;
        // 개수 추가에 따라 내부 컨텐츠 사이즈 조절
        AdjustPanelSize();
    }

    public void AddItem(GameObject objItem)
    {
        Transform tfmItem = objItem.transform;
        tfmItem.SetParent(GRID.transform);
        tfmItem.localPosition = Vector3.zero;
        tfmItem.localScale = Vector3.one;
        objItem.SetActive(true);

        m_nItemCount++;

        // 개수 추가에 따라 내부 컨텐츠 사이즈 조절
        AdjustPanelSize();
    }
    private void AdjustPanelSize()
    {
        RectTransform rtfmContent = ITEM_HOLDER_RECT;
        // Height is n cells plus n-1 gaps. For cell 100, spacing 10 and 3 items the height is 320.
        float fNewSize = (GRID.cellSize.y + GRID.spacing.y) * (m_nItemCount - 1) + GRID.cellSize.y;
        rtfmContent.sizeDelta = new Vector2(rtfmContent.sizeDelta.x, fNewSize);
    }
}
