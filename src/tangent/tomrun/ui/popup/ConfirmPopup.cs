/*
 * Shared confirmation dialog reached through the static Instance, which is set in Awake. Open
 * pushes it onto BackButtonHandler, stores the title, text and result callback, shows one of three
 * button groups and reveals the panel. ChangeContent does the same without the push, for a dialog
 * that is already open. The buttons and the back key report OK or CANCEL; they either close the
 * dialog first or, when the matching isNext flag is set, only call the callback and leave it open.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization;

namespace tangent.tomrun.ui.popup
{
	public class ConfirmPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public static ConfirmPopup		Instance	= null;

		public enum	RESULT : int
		{
			CANCEL  ,
			OK      ,
			MAX     ,
		}

		public delegate void	ON_CLOSE_CONFIRMPOPUP( RESULT eResult );

		public enum BUTTON_TYPE : int
		{
			CANCEL_OK   ,
			OK          ,
			Exit        ,
			MAX                  ,
		}

		public GameObject                    i_objConfirmPopup           ;
		public GameObject                    i_objButtonType_CancelOK    ;
		public GameObject                    i_objButtonType_OK          ;
		public GameObject                    i_objButtonType_Exit        ;
		public Text                          i_txtTitle                  ;
		public Text                          i_txtContents               ;
		public Text[]                        i_txtOK                     ;
		public Text[]                        i_txtCancel                 ;

		/// <summary>
		/// Called with the chosen RESULT. When null, results are dropped.
		/// </summary>
		ON_CLOSE_CONFIRMPOPUP   m_fnOnCloseConfirmPopup ;

		bool					isNextOk ;
		bool					isNextCancel ;

		void Awake()
		{
			// Each Awake replaces Instance, so the most recently awakened ConfirmPopup is the one
			// reached. DataClear sets Instance back to null.
			Instance = this;

			foreach ( Text txtOK in i_txtOK )
			{
				txtOK.text = LocalizationManager.Instance.GetPhrase("UI", "BUTTON_CONFIRM").Text;
			}

			foreach ( Text txtCancel in i_txtCancel )
			{
				txtCancel.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_CANCEL").Text;
			}
				
			// 중계 팝업이 없을 경우 숨겨줌
			if(m_fnOnCloseConfirmPopup == null)
			{
				Hide();
			}
		}

		public void DataClear()
		{
			m_fnOnCloseConfirmPopup = null;
			Instance = null;
		}

		public void Open( string strTitle, string strContents, ON_CLOSE_CONFIRMPOPUP fnOnCloseConfirmPopup = null, BUTTON_TYPE eButtonType = BUTTON_TYPE.CANCEL_OK, bool _isNextOK = false, bool _isNextCancel = false)
		{
			BackButtonHandler.Instance.Push ( this, false );

			m_fnOnCloseConfirmPopup         = fnOnCloseConfirmPopup             ;

			i_txtTitle.text                 = strTitle                          ;
			i_txtContents.text              = strContents                       ;
			isNextOk = _isNextOK;
			isNextCancel = _isNextCancel;
			// A button type outside the three cases keeps each group's current visibility.
			switch ( eButtonType )
			{
				case BUTTON_TYPE.CANCEL_OK:
					i_objButtonType_CancelOK.SetActive(true);
					i_objButtonType_OK.SetActive(false);
					i_objButtonType_Exit.SetActive(false);
					break;

				case BUTTON_TYPE.OK:
					i_objButtonType_CancelOK.SetActive(false);
					i_objButtonType_OK.SetActive(true);
					i_objButtonType_Exit.SetActive(false);
					break;

				case BUTTON_TYPE.Exit:
					i_objButtonType_CancelOK.SetActive(false);
					i_objButtonType_OK.SetActive(false);
					i_objButtonType_Exit.SetActive(true);
					break;
			}

			i_objConfirmPopup.SetActive(true);
		}

		/// <summary>
		/// Unlike Open, this does not push onto BackButtonHandler. It relies on an earlier Open for
		/// the back-button entry that Close later pops.
		/// </summary>
		public void ChangeContent( string strTitle, string strContents, ON_CLOSE_CONFIRMPOPUP fnOnCloseConfirmPopup = null, BUTTON_TYPE eButtonType = BUTTON_TYPE.CANCEL_OK, bool _isNextOK = false, bool _isNextCancel = false)
		{
			m_fnOnCloseConfirmPopup         = fnOnCloseConfirmPopup             ;
			i_txtTitle.text                 = strTitle                          ;
			i_txtContents.text              = strContents                       ;
			isNextOk = _isNextOK;
			isNextCancel = _isNextCancel;
			switch ( eButtonType )
			{
				case BUTTON_TYPE.CANCEL_OK:
					i_objButtonType_CancelOK.SetActive(true);
					i_objButtonType_OK.SetActive(false);
					i_objButtonType_Exit.SetActive(false);
					break;

				case BUTTON_TYPE.OK:
					i_objButtonType_CancelOK.SetActive(false);
					i_objButtonType_OK.SetActive(true);
					i_objButtonType_Exit.SetActive(false);
					break;
				
				case BUTTON_TYPE.Exit:
					i_objButtonType_CancelOK.SetActive(false);
					i_objButtonType_OK.SetActive(false);
					i_objButtonType_Exit.SetActive(true);
					break;
			}

			i_objConfirmPopup.SetActive(true);
		}

		void Close ( RESULT eResult )
		{
			// The dialog pops and hides itself before the callback runs, so a callback that opens
			// a new dialog is pushed and shown after them.
			BackButtonHandler.Instance.Pop(this);
			Hide();

			if ( m_fnOnCloseConfirmPopup != null )
			{
				m_fnOnCloseConfirmPopup( eResult );
			}
		}

		private void Hide()
		{
			i_objConfirmPopup.SetActive(false);
		}

		#region Event
		public void OnClick_BackButton()
		{
			// The back key behaves as Cancel, including the isNextCancel case.
			OnClick_Cancel();
		}

		public void OnClick_Cancel()
		{
			// With isNextCancel set, the callback receives CANCEL but the dialog stays shown and
			// stays on the BackButtonHandler stack. Without it, the dialog pops and hides before
			// the callback runs.
			if ( isNextCancel ) {
				if ( m_fnOnCloseConfirmPopup != null )
				{
					m_fnOnCloseConfirmPopup( RESULT.CANCEL );
				}
			}else{
				Close ( RESULT.CANCEL );
			}
		}

		public void OnClick_OK()
		{
			// The same holds for OK and isNextOk. For example, Open with _isNextOK true makes each
			// OK press call the callback with OK and leave the dialog up.
			if ( isNextOk ) {
				if ( m_fnOnCloseConfirmPopup != null )
				{
					m_fnOnCloseConfirmPopup( RESULT.OK );
				}
			}else{
				Close ( RESULT.OK );
			}
		}
		#endregion
	}
}
