// Stands in for Utage's UguiView; Open and Close only record IsOpen and leave the object active.
using UnityEngine;

namespace Utage
{
	public class UguiView : MonoBehaviour
	{
		public bool IsOpen { get; private set; }

		public virtual void Open()
		{
			IsOpen = true;
		}

		public virtual void Close()
		{
			IsOpen = false;
		}
	}
}
