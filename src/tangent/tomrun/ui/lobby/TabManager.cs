/*
 * Shows a window of tabs in which at most one TabWindow is open. Open registers this window with
 * BackButtonHandler, activates it and opens a tab by index. Close unregisters it and closes every
 * tab before deactivating, while CloseForce does the same without popping the handler entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby
{
	public class TabManager : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public	List<TabWindow>		i_listTabWindow	;

		public void Open ( bool isPrevClose = false )
		{
			BackButtonHandler.Instance.Push ( this, isPrevClose );

			gameObject.SetActive(true);

			OpenTab(0);
		}

		public void Open ( int n, bool isPrevClose = false )
		{
			BackButtonHandler.Instance.Push ( this, isPrevClose );

			gameObject.SetActive(true);

			OpenTab(n);
		}

		public void Close()
		{
			BackButtonHandler.Instance.Pop(this);

			CloseForce();
		}

		public void CloseForce()
		{
			CloseAll();

			gameObject.SetActive(false);
		}

		#region Event
		public void OnClick_BackButton()
		{
			Close();
		}

		public void OnClick_Close()
		{
			Close();
		}
		#endregion

		/// <summary>
		/// Closes every listed tab other than objOpen, then opens objOpen only if it is in the
		/// list. Passing null or an unlisted tab just closes them all, which is how CloseAll works.
		/// </summary>
		public void OpenTab(TabWindow objOpen )
		{
			TabWindow objExist = null;

			foreach ( TabWindow objTabWindow in i_listTabWindow )
			{
				if ( objTabWindow == objOpen )
				{
					objExist = objTabWindow;
				}
				else
				{
					objTabWindow.Close();
				}
			}

			if ( objExist != null )
			{
				objExist.Open();
			}
		}

		/// <summary>
		/// nTabIndex must be within i_listTabWindow, or the list indexer throws.
		/// </summary>
		public void OpenTab(int nTabIndex)
		{
			OpenTab ( i_listTabWindow[nTabIndex] );
		}

		public void CloseAll()
		{
			OpenTab((TabWindow)null);
		}
	}
}
