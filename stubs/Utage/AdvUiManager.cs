// Stands in for Utage's AdvUiManager base class.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utage
{
	public class AdvUiManager : MonoBehaviour
	{
		public enum UiStatus
		{
			Default,
			Backlog,
			HideMessageWindow,
			ConfigMenu,
			Option,
			Confirm,
		}

		[SerializeField]
		protected AdvEngine engine;

		protected UiStatus status;

		public UiStatus Status
		{
			get { return status; }
			set { ChangeStatus(value); }
		}

		public virtual void Open()
		{
			ChangeStatus(UiStatus.Default);
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			gameObject.SetActive(false);
		}

		protected virtual void ChangeStatus(UiStatus newStatus)
		{
			status = newStatus;
		}

		public virtual void OnPointerDown(PointerEventData data)
		{
			engine.Page.InputSendMessage();
		}
	}
}
