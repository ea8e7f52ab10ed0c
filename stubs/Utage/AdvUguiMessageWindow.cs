// Stands in for Utage's uGUI message window; only shows or hides its object.
using UnityEngine;

namespace Utage
{
	public class AdvUguiMessageWindow : MonoBehaviour
	{
		public void Open()
		{
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
