// Stands in for NGUI's UIScrollBar.
public class UIScrollBar : UIProgressBar
{
}
