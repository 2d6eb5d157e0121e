/*
 * Runs the added callbacks one per CallFunction call, in the order they were added. A cursor picks
 * the next callback and goes back to the first one each time the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
	public delegate void CALL_DELFUNC();
	private List<CALL_DELFUNC> lst_OnCallMethod = new List<CALL_DELFUNC>();
	private int m_iCallindex;

	void OnEnable()
	{
		m_iCallindex = 0;
	}

	public void CallFunction()
	{
		if(lst_OnCallMethod.Count == 0)
		{
			Debug.LogError("Not delegateMethod");
			return;
		}

		// Once every callback has run, further calls log an error and return until the next
		// OnEnable. For example, two callbacks allow two calls.
		if(lst_OnCallMethod.Count <= m_iCallindex)
		{
			Debug.LogError("Method listIndex Out!");
			return;
		}

		if(lst_OnCallMethod[m_iCallindex] == null)
		{
			Debug.LogError("Not delegateMethod Index : " + m_iCallindex);
			return;
		}

		lst_OnCallMethod[m_iCallindex].Invoke();
		m_iCallindex++;
	}

	public void AddEventMethod(CALL_DELFUNC del)
	{
		lst_OnCallMethod.Add(del);
	}
}
