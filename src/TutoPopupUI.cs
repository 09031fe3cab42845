/*
 * Places a tutorial message frame in the largest free area around a highlighted widget. Set writes
 * the text, then anchors four space widgets so each fills the panel on one side of the target.
 * Snap ranks those spaces by how well the frame fits and slides the frame from the best space's
 * centre toward the target. A click on the frame runs the callback given to Set.
 */
using UnityEngine;


using System.Collections.Generic;

public class TutoPopupUI : MonoBehaviour {
	public UISprite	spPopupFrame;
	public UILabel	lbPopupMsg;
	public UIWidget	wSpaceL;
	public UIWidget	wSpaceR;
	public UIWidget	wSpaceB;
	public UIWidget	wSpaceT;

	System.Action	mOnClick_Popup;

	/// <summary>
	/// L, R, B and T index the anchor array built in SetAnchorTarget. START and END bound its loop,
	/// and START shares the value 0 with L.
	/// </summary>
	private enum AnchorOrder {
		START	= 0,

		L		= 0,
		R		= 1,
		B		= 2,
		T		= 3,

		END		= 4,
	};

	public void Set(UIPanel mainPanel, UIWidget target, System.Action callback, string msg) {
		lbPopupMsg.text	= msg;
		spPopupFrame.UpdateAnchors();

		mOnClick_Popup	= callback;

		SetAnchorTarget(
			anchorSpace	: wSpaceL,
			targetOrder	: AnchorOrder.R,
			mainPanel	: mainPanel,
			target		: target
		);
		wSpaceL.UpdateAnchors();

		SetAnchorTarget(
			anchorSpace	: wSpaceR,
			targetOrder	: AnchorOrder.L,
			mainPanel	: mainPanel,
			target		: target
		);
		wSpaceR.UpdateAnchors();

		SetAnchorTarget(
			anchorSpace	: wSpaceB,
			targetOrder	: AnchorOrder.T,
			mainPanel	: mainPanel,
			target		: target
		);
		wSpaceB.UpdateAnchors();

		SetAnchorTarget(
			anchorSpace	: wSpaceT,
			targetOrder	: AnchorOrder.B,
			mainPanel	: mainPanel,
			target		: target
		);
		wSpaceT.UpdateAnchors();

		Snap(mainPanel, target);
	}

	/// <summary>
	/// Anchors the targetOrder edge of anchorSpace to the facing edge of target, and the other
	/// three edges to the panel. For wSpaceL with R: left is panel 0, bottom is 0, top is 1, and
	/// right is the target's relative 0, its left edge. The space therefore fills the panel to the
	/// left of the target.
	/// </summary>
	static void SetAnchorTarget(UIWidget anchorSpace, AnchorOrder targetOrder, UIRect mainPanel, UIRect target) {
		var order	= new UIRect.AnchorPoint[] {
			anchorSpace.leftAnchor,
			anchorSpace.rightAnchor,
			anchorSpace.bottomAnchor,
			anchorSpace.topAnchor,
		};

		for(AnchorOrder i = AnchorOrder.START; i < AnchorOrder.END; ++i) {
			bool isTarget	= i == targetOrder;
			var o			= order[(int)i];
			o.target		= isTarget? target.transform : mainPanel.transform;

			switch(i) {
			case AnchorOrder.L:
			case AnchorOrder.B:	o.Set(isTarget? 1 : 0, 0);	break;
			case AnchorOrder.R:
			case AnchorOrder.T:	o.Set(isTarget? 0 : 1, 0);	break;
			}
		}
	}

	private void Snap(UIPanel mainPanel, UIWidget target) {
		var		spaces	= new List<UIWidget>() { wSpaceL, wSpaceR, wSpaceB, wSpaceT };
		Vector2	pTarget, pAnchor;

		if(spPopupFrame && target) {
			spaces.Sort(ValueableAreaComp);
			pAnchor	= spaces[0].transform.localPosition;
			pTarget	= target.transform.localPosition;

			int		whTarget	= spPopupFrame.width + target.width;
			int		hhTarget	= spPopupFrame.height + target.height;

			float	distWidth	= Mathf.Abs(pTarget.x - pAnchor.x);
			float	distHeight	= Mathf.Abs(pTarget.y - pAnchor.y);

			// whTarget/2 is the centre distance at which the frame and target edges touch. With
			// widths 200+100=300 and distWidth 600 the ratio is 0.5. If that is the smaller ratio,
			// weight is 0.75 and the frame sits three quarters of the way from the space centre to
			// the target.
			float	weight		= 1 - (Mathf.Min(whTarget/distWidth, hhTarget/distHeight) * 0.5f);

			var		diff		= pTarget - pAnchor;

			spPopupFrame.transform.localPosition	= pAnchor + diff * weight;
		}
	}

	private int ValueableAreaComp(UIWidget x, UIWidget y) {
		return -ValueableArea(x, spPopupFrame).CompareTo(ValueableArea(y, spPopupFrame));
	}

	/// <summary>
	/// Both axes fit, or neither does: the score is the area difference. Only one axis fits: the
	/// score is negative. A 400x300 space with a 200x100 frame scores 100000. A 150x600 space
	/// scores (150-200)*100 = -5000.
	/// </summary>
	private static int ValueableArea(UIWidget frame, UIWidget target) {
		int		frameWidth	= frame.width;
		int		frameHeight	= frame.height;

		int		targetWidth	= target.width;
		int		targetHeight= target.height;

		bool	isOverWidth	= frameWidth  < targetWidth;		bool	isOverHeight= frameHeight < targetHeight;

		if(isOverWidth == isOverHeight) {
			return frameWidth * frameHeight - targetWidth * targetHeight;
		} else if(isOverWidth) {
			return (frameWidth - targetWidth) * targetHeight;
		} else {
			return targetWidth * (frameHeight - targetHeight);
		}
	}

	// 버튼 연결 함수.
	public void onClick_Popup() {
		// The stored callback is invoked directly, so Set must have supplied one.
		mOnClick_Popup();
	}
}
