// Stands in for Utage's uGUI choice list; only shows or hides its object.
using UnityEngine;

namespace Utage
{
	public class AdvUguiSelectionManager : MonoBehaviour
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
