// Stand-in for NGUI's UISlider: a progress bar the player can drag (dragging is not rebuilt).
public class UISlider : UIProgressBar
{
}
