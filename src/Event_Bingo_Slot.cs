using UnityEngine;
using System.Collections;

public class Event_Bingo_Slot : MonoBehaviour
{
	// 캔디 슬롯 이미지 종류(무작위로 배정됨).
	private const string	RANDOM_CANDY_TABLE = "1513122312334544515253424";

	[SerializeField]
	private UISprite		spIcon;			// 아이콘
	[SerializeField]
	private UILabel			lbNumber;		// 번호

	[SerializeField]
	private TweenScale		twScale;		// 생성 연출용 TweenScale


	// 숫자에 맞는 아이템 슬롯 데이터 설정.
	public void SetItem_Slot(int page, int num, bool isNewPage)
	{
		// Only a newly drawn page waits and then plays the scale tween; otherwise the slot is set
		// at once.
		if( isNewPage )
		{
			StartCoroutine( SetItem_Slot_CR( page, num ) );
		}
		else
		{
			SetItem_Slot_CallBack( page, num );
		}
	}

	// 이벤트 슬롯 생성 연출!
	private IEnumerator SetItem_Slot_CR(int page, int slot)
	{
		// 2초 + 슬롯별 지연 대기.
		yield return new WaitForSeconds( 2f + 0.01f * slot );


		// 데이터 설정
		SetItem_Slot_CallBack( page, slot );


		// 연출
		this.twScale.ResetToBeginning();
		this.twScale.PlayForward();
	}

	// 이벤트 슬롯 셋!
	private void SetItem_Slot_CallBack(int page, int slot)
	{
		NGUITools.SetActive( this.lbNumber.gameObject, true );

		// Pages alternate between two pumpkin sprites: even pages use 02, odd pages 01.
		this.spIcon.spriteName		= string.Format( "icon_pumpkin_{0:00}", ( page % 2 == 0 ? 2 : 1 ) );
		// Slot numbers are shown from 1, e.g. slot index 0 reads as 01.
		this.lbNumber.text			= string.Format( "{0:00}", slot + 1 );
	}

	// 숫자에 맞는 캔디 슬롯 데이터 설정.
	public void SetItem_Candy(int num)
	{
		NGUITools.SetActive( this.lbNumber.gameObject, false );

		this.spIcon.spriteName		= string.Format( "icon_candy_0{0}", RANDOM_CANDY_TABLE[ num ] );
	}
}
