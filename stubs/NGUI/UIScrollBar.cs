// Stand-in for NGUI's UIScrollBar: a progress bar whose value is a scroll view's scrolled amount.
public class UIScrollBar : UIProgressBar
{
}
