// Stand-in for NGUI's UIDragScrollView: lets a drag on this object scroll the scroll view. There is
// no drag here, so it only names the view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
