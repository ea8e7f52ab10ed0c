// Stands in for NGUI's UIInput text field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}
