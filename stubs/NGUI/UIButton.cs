// Stands in for NGUI's UIButton; the inherited enabled flag decides whether taps are taken.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
