// Stand-in for NGUI's UIScrollBar: a progress bar showing a scroll view's position (dragging is not rebuilt).
public class UIScrollBar : UIProgressBar
{
}
