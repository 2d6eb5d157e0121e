/*
 * One tab page paired with its TabButton. Open disables the button, activates the page and its
 * companion objects, then calls the OnOpen hook for subclasses. Close reverses those steps and
 * enables the button last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace tangent.tomrun.ui.lobby
{
	public class TabWindow : MonoBehaviour
	{
		public	TabButton	i_objTabButton				;
		public	List<GameObject>	i_listEnableTogetherObject	;	// 탭버튼과 함께 Enable/Disable되어야 하는, Window 같이 열고 닫혀야할 오브젝트들

		protected bool					m_bLocalized				;

		protected	bool	m_bOpen  ;

		public void Open()
		{
			i_objTabButton.Disable();

			gameObject.SetActive ( true );

			foreach ( GameObject objEnableTogetherObject in i_listEnableTogetherObject )
			{
				objEnableTogetherObject.SetActive(true);
			}

			m_bOpen = true;

			OnOpen();
		}

		protected virtual void OnOpen()
		{
		}

		/// <summary>
		/// Returns the first companion object, in list order, that carries a component of the given
		/// type, or null if none has one.
		/// </summary>
		protected GameObject FindEnableTogetherObjectByComponentType(System.Type typeComponent)
		{
			foreach ( GameObject objEnableTogetherObject in i_listEnableTogetherObject )
			{
				if ( objEnableTogetherObject.GetComponent(typeComponent) != null )
				{
					return objEnableTogetherObject;
				}
			}

			return null;
		}

		public virtual void Close()
		{
			m_bOpen = false;

			foreach ( GameObject objEnableTogetherObject in i_listEnableTogetherObject )
			{
				// Components implementing INeedOnPreDisabled are notified while their object is
				// still active, before it is deactivated.
				INeedOnPreDisabled objOnPreDisabled = objEnableTogetherObject.GetComponent<INeedOnPreDisabled>();
				if ( objOnPreDisabled != null )
				{
					objOnPreDisabled.OnPreDisabled();
				}
				objEnableTogetherObject.SetActive(false);
			}

			gameObject.SetActive ( false );

			i_objTabButton.Enable();
		}
	}
}
