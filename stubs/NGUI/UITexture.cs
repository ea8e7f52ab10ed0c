// Stands in for NGUI's UITexture widget.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
}
