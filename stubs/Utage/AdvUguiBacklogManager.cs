// Stands in for Utage's uGUI backlog view; only shows or hides its object.
using UnityEngine;

namespace Utage
{
	public class AdvUguiBacklogManager : MonoBehaviour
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
