// Stands in for NGUI's UILabel widget.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
