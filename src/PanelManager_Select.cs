/*
 * Spins a model around Y by dragging on a UI panel, and shows one child of the item holder at a
 * time. Start wires the drag events to the handlers. Dragging speeds the rotation up, and
 * releasing starts RotateEnd, which coasts to a stop. A new drag cancels that coast. The Transform
 * to rotate must first be given through SetDisplayModelTransform.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class PanelManager_Select : MonoBehaviour
{
	public delegate void ON_CHANGE_SELECTED( int nSelectedIndex );
	public event ON_CHANGE_SELECTED	OnChangeSelectedEventHandler;
	//______________________________________________________
	public RectTransform		i_rtfmClip;
	public RectTransform		i_rtfmItemHolder;					// 패널들이 들어간 RectTransform
	public RectTransform		i_rtfmPanelRotate;					// 회전에 사용되는 Panel

	// Property
	private Transform			m_trfRotator			{ get; set; }
	private EventTrigger		eventTrigger;
	private int					m_nItemCount			{ get; set; }
	private int					m_nSelectedItem			{ get; set; } 		= 0;	// 초기 선택된 화면값 : 첫 번째 항목 
	private float				m_timeTouchBegin		{ get; set; }
	private float				m_speedRotation			{ get; set; }		= 0;
	//______________________________________________________
	// 회전 관련
	private const float 		m_maxSpeedRotation		= 25;
	private const float 		m_accelerationRotation	= 1.5f;
	private const float 		m_decelerationRotation	= 0.5f;
	//______________________________________________________
	void Start()
	{
        // Reuses an EventTrigger already on the panel or adds one. The three entries below route
        // BeginDrag, EndDrag and Drag to this component.
        eventTrigger = i_rtfmPanelRotate.gameObject.GetComponent<EventTrigger>();
        if (eventTrigger == null)
        {
            eventTrigger = i_rtfmPanelRotate.gameObject.AddComponent<EventTrigger>();
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.BeginDrag;
        entry.callback.AddListener((data) =>
        {
            OnBeginDrag((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entry);

        EventTrigger.Entry entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.EndDrag;
        entry1.callback.AddListener((data) =>
        {
            OnEndDrag((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entry1);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.Drag;
        entry2.callback.AddListener((data) =>
        {
            OnDrag((PointerEventData)data);
        });
        eventTrigger.triggers.Add(entry2);


        m_nItemCount = i_rtfmItemHolder.transform.childCount;	// 등록된 패널 갯수 
	}

	// 회전에 사용할 객체 지정
	public void SetDisplayModelTransform( Transform _trfRotator )
	{
		m_trfRotator						= _trfRotator;
		m_trfRotator.eulerAngles			= new Vector3(0, 0, 0);
	}

	public void SetDisplayModelTransform( Transform _trfRotator, Vector3 _eulerAngles )
	{
		m_trfRotator						= _trfRotator;
		m_trfRotator.eulerAngles			= _eulerAngles;
	}

	public void ResetRotationDisplay ()
	{
		// Stops every coroutine here, including a running RotateEnd, before zeroing the angles, so
		// a coast cannot turn the model afterwards.
		StopAllCoroutines ();
		m_trfRotator.eulerAngles = new Vector3 (0, 0, 0);
	}

	public void OnBeginDrag( PointerEventData eventData )
    {
		m_speedRotation						= 0;
		m_timeTouchBegin					= Time.time;
		// The name overload is used because RotateEnd is started by name, and stopping by name
		// only affects coroutines started that way.
		StopCoroutine ( "RotateEnd" );
	}

	public void OnDrag( PointerEventData eventData )
    {
		RotateDisPlayModel( eventData.delta );
	}

	public void OnEndDrag(PointerEventData eventData)
    {
		// Only the last frame's drag delta is passed, so the coast keeps that direction and
		// magnitude.
		StartCoroutine("RotateEnd", eventData.delta);
	}

    private void RotateDisPlayModel(Vector2 deltaPos)
    {
		if ( m_trfRotator == null )
			return;

		// Lerp clamps t at 1. For example, 0.2 s into a drag t is 0.3, and each call closes 30% of
		// the gap to 25. From about 0.67 s on, speed sits at 25.
		m_speedRotation						= Mathf.Lerp( m_speedRotation, m_maxSpeedRotation, (Time.time - m_timeTouchBegin) * m_accelerationRotation );
		Vector3 rotateDit = new Vector3(0, -deltaPos.x, 0);
		m_trfRotator.Rotate(rotateDit * m_speedRotation * Time.deltaTime);
    }

	IEnumerator RotateEnd( Vector2 deltaPos )
	{
		float				fracRotation			= 0;
		float				timeTouchEnd			= Time.time;

		if ( m_trfRotator == null )
			yield break;

		while( fracRotation < 1 )
		{
			// The fraction grows by 0.5 per second, so the loop ends after 2 s. Because speed is
			// lerped from its own previous value, it decays faster than linearly.
			fracRotation						= ( Time.time - timeTouchEnd ) * m_decelerationRotation;
			m_speedRotation						= Mathf.Lerp( m_speedRotation, 0, fracRotation );

			Vector3 rotateDit = new Vector3(0, -deltaPos.x, 0);
			m_trfRotator.Rotate(rotateDit * m_speedRotation * Time.deltaTime);

			yield return null;
		}
		
		yield return null;
	}

	private void OnChangeSelected( int nIndex, bool forceDispatchEvent )
	{
		int					nItemExtent			= i_rtfmItemHolder.childCount;
		// Counts down from childCount-1 to 0 and activates only the child at nIndex. An
		// out-of-range index hides every child.
		while( nItemExtent-- > 0 )
		{
			if ( nItemExtent == nIndex )
				i_rtfmItemHolder.GetChild( nItemExtent ).gameObject.SetActive( true );
			else
                i_rtfmItemHolder.GetChild(nItemExtent).gameObject.SetActive(false);
        }
	}

    public void RemoveAll ()
    {
        Transform holder = i_rtfmItemHolder.transform;
        int               childCount = holder.childCount;

        while( childCount > 0 )
        {
            childCount --;
            Transform         eachPref         = holder.GetChild( childCount );
            // Detaches before DestroyImmediate. Walking from the last child keeps the indices of
            // the remaining children valid.
            eachPref.SetParent( null );
            eachPref.gameObject.SetActive( false );
            DestroyImmediate( eachPref.gameObject );
        }
        m_nItemCount = 0;
	}

    public void AddItem (GameObject objItem)
	{
        Transform transItem                   = objItem.transform;
        transItem.SetParent( i_rtfmItemHolder );

        // Only the first item added to an empty holder starts visible.
        if ( m_nItemCount == 0 )
            objItem.SetActive ( true );
        else
            objItem.SetActive ( false );
        
        transItem.localScale              = Vector3.one;
        transItem.localPosition           = Vector3.zero;
        m_nItemCount ++;
	}

	public void SelectItemForce( int nIndex )
	{
		OnChangeSelected ( nIndex, true );
	}
}
