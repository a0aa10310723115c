/*
 * Decides when a list shows an action popup for its selected item. BindToList hooks mouse and
 * scroll events on a host control. A 200 ms DispatcherTimer, restarted on each left-button-up over
 * a list item, then checks whether the single selected item should show the popup. The handlers
 * share the last item that showed a popup, a double-click flag, and the notifying properties
 * IsShowingActionPopup, IsSurpressingTooltip and IsSurpressingPopup. Clicks inside an element
 * tagged "rootPopupContentHolder" that are not on a button are marked handled so the list ignores
 * them. UnbindFromList, called with the same control, detaches the handlers and stops the timer.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Providers;
using Cyrofen.Utilities;
using System.Windows.Threading;

namespace Connect
{
	public class ActionPopupListHelper : PropertyChangeNotifier
	{
		#region Data
		IItemListViewModel1 m_OwningListVM;
		bool m_IsSurpressingTooltip = false;
		bool m_IsSurpressingPopup = false;
		/// <summary>
		/// The tick skips an item equal to this one and clears the field, so repeated clicks on the
		/// same item alternate between showing the popup and not showing it.
		/// </summary>
		Providers.ISearchResultViewModel m_ItemVMLastShowingPopup = null;
		DispatcherTimer m_ActionPopupTimer = new DispatcherTimer();
		bool m_IsShowingActionPopup = false;
        /// <summary>
        /// Set by MouseDoubleClick, which WPF raises on the second button-down, so the button-up
        /// that follows starts no timer; reset after every button-up outside popup content.
        /// </summary>
        bool b_LastClickWasDoubleClick = false;
	    #endregion

        #region Construction

        public ActionPopupListHelper(IItemListViewModel1 owningListVM)
        {
            m_OwningListVM = owningListVM;
        }

		public void BindToList(System.Windows.Controls.Control bindingHostCtrl)
		{
			bindingHostCtrl.PreviewMouseLeftButtonDown += OnPreviewLeftMouseButtonDown;
			bindingHostCtrl.PreviewMouseLeftButtonUp += OnPreviewLeftMouseButtonUp;
			bindingHostCtrl.PreviewMouseRightButtonUp += OnPreviewRightMouseButtonUp;
			bindingHostCtrl.MouseDoubleClick += OnMouseDoubleClick;
			var scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), bindingHostCtrl) as ScrollViewer;
			if(scrollViewer != null)
			{
				scrollViewer.ScrollChanged += OnScrollChanged;
			}
		}

		public void UnbindFromList(System.Windows.Controls.Control bindingHostCtrl)
		{
			StopActionPopupTimer();

			bindingHostCtrl.PreviewMouseLeftButtonDown -= OnPreviewLeftMouseButtonDown;
			bindingHostCtrl.PreviewMouseLeftButtonUp -= OnPreviewLeftMouseButtonUp;
			bindingHostCtrl.PreviewMouseRightButtonUp -= OnPreviewRightMouseButtonUp;
			bindingHostCtrl.MouseDoubleClick -= OnMouseDoubleClick;
			var scrollViewer = CommonOperation.FindDecendent(typeof(ScrollViewer), bindingHostCtrl) as ScrollViewer;
			if(scrollViewer != null)
			{
				scrollViewer.ScrollChanged -= OnScrollChanged;
			}

		}
		#endregion

		#region Properties

		public bool IsSurpressingTooltip
		{
			get { return m_IsSurpressingTooltip; }
			set { m_IsSurpressingTooltip = value; NotifyPropertyChanged("IsSurpressingTooltip"); }
		}

		public bool IsSurpressingPopup
		{
			get { return m_IsSurpressingPopup; }
			set { m_IsSurpressingPopup = value; NotifyPropertyChanged("IsSurpressingPopup"); }
		}

		public bool IsShowingActionPopup
		{
			get { return m_IsShowingActionPopup; }
			set { m_IsShowingActionPopup = value; NotifyPropertyChanged("IsShowingActionPopup"); }
		}

		#endregion

		#region Event Handling
		//
		//ITEM IS IMPLICITLY SELECTED DURING PREVIEW LEFT-BUTTON-DOWN
		//
		public void OnPreviewLeftMouseButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// A text Run under the mouse leaves all popup state unchanged.
			if(e.MouseDevice.DirectlyOver is System.Windows.Documents.Run)
				return;

			//check to see if a popup was clicked...
			FrameworkElement rootPopUpContentHolder = CommonOperation.FindAncestorByTag("rootPopupContentHolder",
				e.MouseDevice.DirectlyOver as FrameworkElement);
			// A click outside popup content closes the popup, lets tooltips show again and cancels
			// a pending tick.
			if(rootPopUpContentHolder == null)
			{
				IsShowingActionPopup = false;
				IsSurpressingTooltip = false;
				StopActionPopupTimer();
			}
			else
			{
				//stop event from bubbling into list...				
				System.Windows.Controls.Primitives.ButtonBase btnClicked = CommonOperation.FindAncestor(typeof(System.Windows.Controls.Primitives.ButtonBase),
					e.MouseDevice.DirectlyOver as UIElement) as System.Windows.Controls.Primitives.ButtonBase;
				// Buttons inside the popup still get the click; other popup content swallows it.
				if(btnClicked == null)
					e.Handled = true;
			}
		}

		//
		//LAUNCH ACTION POPUP TIMER HERE (ASSUMING ITEM IS SELECTED AND ENABLED)
		//
		public void OnPreviewLeftMouseButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Cancelling first means only the last button-up within 200 ms decides the outcome,
			// because StartActionPopupTimer does nothing while the timer runs.
			StopActionPopupTimer();

			FrameworkElement rootPopUpContentHolder = CommonOperation.FindAncestorByTag("rootPopupContentHolder",
				e.MouseDevice.DirectlyOver as FrameworkElement);
			System.Windows.Controls.Primitives.ButtonBase btnClicked = null;
			if(rootPopUpContentHolder != null)
			{
				btnClicked = CommonOperation.FindAncestor(typeof(System.Windows.Controls.Primitives.ButtonBase),
					e.MouseDevice.DirectlyOver as UIElement) as System.Windows.Controls.Primitives.ButtonBase;
			}

			if(rootPopUpContentHolder != null && btnClicked == null)
			{
				//Stop event from bubbling into list...
				e.Handled = true;
			}
			else
			{
				ListBoxItem listItem = CommonOperation.FindAncestor(typeof(ListBoxItem),
					e.MouseDevice.DirectlyOver as UIElement) as ListBoxItem;

				if(listItem != null)
				{
					if(!b_LastClickWasDoubleClick)
					{
						IsSurpressingTooltip = true;
						StartActionPopupTimer();
					}
				}
				else
				{
					// Releasing the button over empty space forgets the last item, so the next
					// click on that item shows its popup again.
					m_ItemVMLastShowingPopup = null;
				}

                b_LastClickWasDoubleClick = false;
			}			
		}

        public void OnMouseDoubleClick(object sender, System.Windows.Input.MouseEventArgs e)
        {
            b_LastClickWasDoubleClick = true; 
        }

		public void OnPreviewRightMouseButtonUp(object sender, System.Windows.Input.MouseEventArgs e)
		{
            IsShowingActionPopup = false;
			StopActionPopupTimer();
		}

		public void OnScrollChanged(object sender, ScrollChangedEventArgs e)
		{				
			// Scrolling hides the popup and re-runs the check; the selected item still equals
			// m_ItemVMLastShowingPopup, so the tick clears that field instead of reopening the
			// popup.
			if(IsShowingActionPopup && (e.VerticalChange != 0 || e.HorizontalChange != 0))
			{
				IsShowingActionPopup = false;
				StartActionPopupTimer();
			}
		}

		#endregion
		
		#region Support

		private void StartActionPopupTimer()
		{
			// The guard keeps Tick from getting a second handler, which would run the callback
			// twice per tick.
			if(!m_ActionPopupTimer.IsEnabled)
			{
				m_ActionPopupTimer.Interval = TimeSpan.FromMilliseconds(200.0);
				m_ActionPopupTimer.Tick += OnActionPopupTimerElapsed;
				m_ActionPopupTimer.Start();
			}
		}

		private void StopActionPopupTimer()
		{
			// Removing the handler before stopping keeps at most one subscription; removing a
			// handler that is not attached has no effect.
			m_ActionPopupTimer.Tick -= OnActionPopupTimerElapsed;
			m_ActionPopupTimer.Stop();
		}

		private void OnActionPopupTimerElapsed(object sender, EventArgs e)
		{
			// One-shot: the timer stops on its first tick.
			StopActionPopupTimer();

            // With no selection, several selected items or an unloaded list, nothing changes, and
            // the tooltip suppression set on button-up stays on.
            if (m_OwningListVM.SelectedItems.Count == 1 && m_OwningListVM.IsLoaded)
            {
                Providers.ISearchResultViewModel selectedItemVM = m_OwningListVM.SelectedItems[0];
                if (!IsSurpressingPopup && selectedItemVM != null &&
                    selectedItemVM.SupportsActionPopup &&
                    selectedItemVM != m_ItemVMLastShowingPopup)
                {
                    IsShowingActionPopup = true;
                    m_ItemVMLastShowingPopup = selectedItemVM;
                }
                else
                {
                    m_ItemVMLastShowingPopup = null;
                    IsSurpressingTooltip = false;
                }
            }
		}

		#endregion
	}
}
