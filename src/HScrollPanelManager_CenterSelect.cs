using UnityEngine;
using System.Collections;
using tangent.gamelib;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Horizontal carousel. The item nearest the centre becomes the selection and is scaled up and
/// raised, and when scrolling ends the holder slides so that item is centred.
/// </summary>
public class HScrollPanelManager_CenterSelect : MonoBehaviour
{
    // 가운데 정렬 스크롤바. 
    public RectTransform i_rtfmClip;
    public ScrollRect i_objScrollRect;
    public RectTransform i_rtfmItemHolder;
    public GridLayoutGroup i_objGrid;
    public float i_fDelta_Y_Selected;
    

    // 선택중인 아이템.
    private int m_nItemCount = 0;
    private int m_nSelectedItem = 0;
    private bool m_bAutoAdjustPosition = false;
    // The scroll rect's own deceleration, put back after each snap.
    private float m_fDecelerationRate;

    private const float MIN_CHARACTER_SCALE = 0.7f;
    private const float THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE = 200f;

    public delegate void ON_CHANGE_SELECTED(int nSelectedIndex);
    public delegate void ON_SCROLL_BEGIN();
    public delegate void ON_SCROLL_END();


    void Awake()
    {
        m_fDecelerationRate = i_objScrollRect.decelerationRate;
    }

    void Start()
    {

    }

    // 가장 가까이 있는 아이템이 바뀌었다.
    private void OnChangeSelected(int nIndex, bool forceDispatchEvent)
    {
        // forceDispatchEvent raises the event even when the index is unchanged. SelectItemForce
        // relies on this.
        if (forceDispatchEvent || m_nSelectedItem != nIndex)
        {
            m_nSelectedItem = nIndex;

            if (OnChangeSelectedEventHandler != null)
            {
                OnChangeSelectedEventHandler(m_nSelectedItem);
            }
        }
    }

    /// <summary>
    /// Runs on every scroll movement and rescales all items each time.
    /// </summary>
    public void OnScrollRectMoved(Vector2 vtMove)
    {
        ResizeAllItem();      
    }

    public void OnScrollEnd()
    {
        // Set before the coroutine starts. OnScrollBegin clears it, which stops a snap in progress
        // when the user drags again.
        m_bAutoAdjustPosition = true;
        int nClosedItem = ResizeAllItem();
        if (nClosedItem != m_nSelectedItem)
        {
        
            OnChangeSelected(nClosedItem, false);
        }

        // The snap targets m_nSelectedItem, so the selection has to be updated before this call.
        StartCoroutine(AutoAdjustPosition());
    }

    public void OnScrollBegin()
    {
        m_bAutoAdjustPosition = false;

        if (OnScrollBeginEventHandler != null)
        {
            OnScrollBeginEventHandler();
        }
    }

    IEnumerator AutoAdjustPosition()
    {
        // maxVelocity에서 스크롤 시에 자동으로 위치 보정이 수행되배, 알아서 목표값으로 보정시킨다.
        // 관성 보정 + 위치 보정을 동시에 수행하는 효과를 주기 위헤 decelerationRate가 작을수록 관성을 빨리 끄고 위치 보정이 된다.
        // 하지만 이동 거리가 작을 때, 위치 보정 속도보다 관성에 의한 이동 속도가 빠를 수 있다.
        // 이렇게 되면 최대값 근처로 위치 보정이 진행 될 때 다시 관성에 의한 이동이 진행 되기 때문에 위치 보정이 실패한다.
        // 그래서 최대한 스크롤을 모두 정지시키고 코드로 위치 보정을 시킨다. 
        //***** yield return null 이 없으면 스크롤 정지가 안됨...
        i_objScrollRect.decelerationRate = 0f;
        yield return null;

        RectTransform rtfm = i_rtfmItemHolder;
        float fTargetX = Calculate_Holder_X(m_nSelectedItem);
        float fTargetY = rtfm.anchoredPosition.y;

        // The step starts at a tenth of the distance and shrinks by 10% each frame, never below 1
        // unit. For a distance of 300 the steps are 30, 27, 24.3 and so on.
        float fDeltaX = Mathf.Abs(rtfm.anchoredPosition.x - fTargetX) * 0.1f;
        float fDirection = rtfm.anchoredPosition.x > fTargetX ? -1f : 1f;
        while (m_bAutoAdjustPosition)
        {
            float fNewX = rtfm.anchoredPosition.x + fDeltaX * fDirection;
            // 목표값과 교차하였을 때 목표값을 넘어서지 않도록 한다.
            // 스크롤 반대 방향 이동 중이면 (fDirection > 0f && fNewX > fTargetX ) || (fDirection < 0f && fNewX < fTargetX)
            if ((fDirection > 0f && fNewX > fTargetX) || (fDirection < 0f && fNewX < fTargetX))
            {
                fNewX = fTargetX;
                m_bAutoAdjustPosition = false;
            }
            rtfm.anchoredPosition = new Vector2(fNewX, fTargetY);

            // 처음에는 빠르게 이동하다가 점점 느려진다. step by step 방식으로 변경하여도 무방
            fDeltaX = Mathf.Max(fDeltaX * 0.9f, 1f);
            yield return null;
        }
        // Also reached when OnScrollBegin clears the flag, so deceleration is restored and
        // OnScrollEndEventHandler fires even for an interrupted snap.
        i_objScrollRect.decelerationRate = m_fDecelerationRate;

        if (OnScrollEndEventHandler != null)
        {
            OnScrollEndEventHandler();
        }
    }

    public void RemoveAll()
    {
        // 아이템을 담고 있던 GridTransform 하위의 모든 자식 삭제
        Transform tfmGrid = i_objGrid.transform;
        int nCountChild = tfmGrid.childCount;
        // Children are taken from the last index down, so GetChild indices stay valid as they go.
        while (nCountChild > 0)
        {
            nCountChild--;
            Transform child = tfmGrid.GetChild(nCountChild);
            child.SetParent(null);
            DestroyImmediate(child.gameObject);
        }

        m_nItemCount = 0;
        AdjustHolderRectSize();
        // Clearing the flag ends any running snap coroutine on its next frame.
        m_bAutoAdjustPosition = false;
    }

    public void AddItem(GameObject objItem)
    {
        // add item into grid layout
        Transform tfmItem = objItem.transform;
        tfmItem.SetParent(i_objGrid.transform);
        objItem.SetActive(true);

        // Reset after reparenting so the parent's transform does not leave the item scaled or
        // offset.
        tfmItem.localScale = Vector3.one;
        tfmItem.localPosition = Vector3.zero;

        m_nItemCount++;

        // 개수 추가에 따라 내부 컨텐츠 사이즈 조절
        AdjustHolderRectSize();

        // Item 스케일 갱신
        ResizeAllItem();
    }

    private void AdjustHolderRectSize()
    {
        RectTransform rtfmContent = i_rtfmItemHolder;
        // Holder width is the clip width plus one cell per extra item, so the first and the last
        // item can both reach the centre. With clip 600, cell 200 and 4 items the width is 1200.
        float fNewSize = i_rtfmClip.sizeDelta.x + i_objGrid.cellSize.x * (m_nItemCount - 1);
        rtfmContent.sizeDelta = new Vector2(fNewSize, rtfmContent.sizeDelta.y);
    }

    public void SelectItemForce(int nIndex)
    {
        RectTransform rtfmHolder = i_rtfmItemHolder;

        Vector2 vtNewPosition;
        vtNewPosition = new Vector2();
        vtNewPosition.x = Calculate_Holder_X(nIndex);
        vtNewPosition.y = rtfmHolder.anchoredPosition.y;
        rtfmHolder.anchoredPosition = vtNewPosition;

        // Forced, so listeners hear the selection even when it matches the current one.
        OnChangeSelected(nIndex, true);
        ResizeAllItem();
    }

    private int ResizeAllItem()
    {
        float fShortestDistance = float.MaxValue;
        float fBiggestScale = 0f;
        int nIndexClosest = 0;
        for (int i = 0; i < i_objGrid.transform.childCount; i++)
        {
            CenterSelectItem item = i_objGrid.transform.GetChild(i).GetComponent<CenterSelectItem>();
            float fThisItemX = Calculate_Holder_X(i);
            float fScrollViewHolderX = i_rtfmItemHolder.anchoredPosition.x;

            // 거리에 따른 스케일 계산
            float fDistance = Mathf.Abs(fThisItemX - fScrollViewHolderX);
            if (fDistance < fShortestDistance)
            {
                nIndexClosest = i;
                fShortestDistance = fDistance;
            }

            // Scale falls linearly from 1.0 at the centre to MIN_CHARACTER_SCALE (0.7) at 200
            // units or more away. For example, 100 units away gives 0.85.
            if (fDistance > THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE)
            {
                fDistance = THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE;
            }
            fDistance = THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE - fDistance;
            float fScale = ((fDistance / THRESHOLD_DISTANCE_MIN_CHARACTER_SCALE) * 0.3f) + MIN_CHARACTER_SCALE;
        
            item.SetScale(fScale);

            // 스케일에 따른 Y값 계산
            float fDeltaY = (fScale - MIN_CHARACTER_SCALE) / 0.3f * i_fDelta_Y_Selected;
            item.AdjustPositionY(fDeltaY);

            if (fBiggestScale < fScale)
            {
                fBiggestScale = fScale;
            }
        }
        // Returns 0 when the grid has no children.
        return nIndexClosest;
    }

    private float Calculate_Holder_X(int nSelectedIndex)
    {
        // 그리드 간격을 고려해서 월드 좌표계 기준 가장 적절한 xPosition 리턴
        return -1f * nSelectedIndex * i_objGrid.cellSize.x + (m_nItemCount - 1) * i_objGrid.cellSize.x / 2;
    }

    public event ON_CHANGE_SELECTED OnChangeSelectedEventHandler;
    public event ON_SCROLL_BEGIN OnScrollBeginEventHandler;
    public event ON_SCROLL_END OnScrollEndEventHandler;
}
