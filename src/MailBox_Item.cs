/*
 * Fills one row of the gift box list and claims that gift from the server. MailBoxUI.Update_UI
 * hands each visible row a gift record together with its Callback_TakeGift, and Set_Item stores
 * both, then fills the expiry label, the sender line, the item icon and description, and the
 * sender picture. Click_Recv runs hero-slot, equipment-slot and FP checks before anything is sent;
 * it may route through a confirmation dialog or a letter popup that calls SendTakeGift back with a
 * bool. On a successful response the row shows the reward, opens the level-up screen if needed,
 * and invokes the stored callback so the list can drop the gift and re-page.
 */
using UnityEngine;

public class MailBox_Item : MonoBehaviour
{
	#region UI
	[SerializeField] private UILabel lbName = null; 		// 보낸 사람 이름
	[SerializeField] private UILabel lbDesc = null; 		// 선물 이름
	[SerializeField] private UILabel lbRemainTime = null;	// 남은시간

	[SerializeField] private UITexture texSendUser = null;	// 보낸 사람 아이콘
	[SerializeField] private UISprite spIcon = null;		// 선물 아이콘 스프라이트
	[SerializeField] private UITexture texIcon = null;		// 선물 아이콘 텍스쳐
	[SerializeField] private UISprite spIconFrame = null;	// 선물 아이콘 프레임
	[SerializeField] private UISprite spStar = null;		// 선물 별 등급
	[SerializeField] private UISprite spBoxType = null;		// 상자 타입
	#endregion

	/// <summary>
	/// Assigned only in Set_Item and read by every other method, so Set_Item must run before any of
	/// them, Click_Recv included.
	/// </summary>
	private S_GiftInfo mSGiftInfo = null;					// 현재 정보

	/// <summary>
	/// MailBoxUI passes Callback_TakeGift here, which removes the gift by uid and refreshes the
	/// page. It is invoked only after an ErrorCode of 0 with status 0 or 1.
	/// </summary>
	private System.Action<S_GiftInfo> mSendCallback = null;	// 수령 완료 후 선물 정보와 함께 콜백

	/// <summary>
	/// Rows are reused as the page changes, so each call overwrites the stored gift and callback
	/// before refreshing every part of the row.
	/// </summary>
	public void Set_Item(S_GiftInfo giftInfo, System.Action<S_GiftInfo> callback)
	{
		mSGiftInfo = giftInfo;
		mSendCallback = callback;

		// 만료시간
		SetRemainTime();

		// 보낸 사람
		SetSendMessage();

		// 선물 정보
		SetItemInfo();

		// 텍스처
		SetTexture();
	}

	// 만료시간
	private void SetRemainTime()
	{
		// The sign of the span is not checked here; MailBoxUI.Check_RemoveItem drops gifts whose
		// expire_time has passed before rows are filled. Example: 1 day 5 h 30 min left gives the
		// day/hour message with 1 and 5; 3 h 10 min gives the hour message with 3; 45 min gives
		// the minute message with 45.
		System.TimeSpan ts = mSGiftInfo.expire_time - Utility.GetTime();
		if (ts.Days >= 1)
		{
			lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Remain_Day_Hour), ts.Days, ts.Hours);
		}
		else if (ts.Hours >= 1)
		{
			lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Remain_Hour), ts.Hours);
		}
		else
		{
			lbRemainTime.text = string.Format(MessageManager.GetMessage(MessageID.eNormal_Remain_Min), ts.Minutes);
		}
	}

	// 보낸 사람
	private void SetSendMessage()
	{
		// Cleared first so a send type that matches no case, or a mileage event_index outside 1–3,
		// shows a blank name instead of the sender from the row's previous gift.
		lbName.text = string.Empty;

		// 메시지가 따로 있는경우
		if (string.IsNullOrEmpty(mSGiftInfo.message) == false)
		{
			// With a message present, three send types insert it into a formatted text and every
			// other type passes it through Utility.MultiLangMsg; the code-based messages below are
			// used only when the message is empty.
			switch (mSGiftInfo.event_type)
			{
				// 라운지 이벤트 보상
				case (int)S_GiftInfo.SendType.Extra_Mail:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_EC_Lend_Reward, new object[] { mSGiftInfo.message });
					}
					break;

				// 선물 아이템
				case (int)S_GiftInfo.SendType.Gift_Item:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_GiftItem, new object[] { mSGiftInfo.message });
					}
					break;

				// 선물 카드
				case (int)S_GiftInfo.SendType.Gift_Card:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_GiftCard, new object[] { mSGiftInfo.message });
					}
					break;

				// 기타 보상
				default:
					lbName.text = Utility.MultiLangMsg(mSGiftInfo.message);
					break;
			}
		}
		else
		{
			// 코드값에 의한 메시지
			switch (mSGiftInfo.event_type)
			{
				// 출석 이벤트 보상
				case (int)S_GiftInfo.SendType.Event_Attendance:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Attend_Reward);
					}
					break;

				// 캠페인 지급
				case (int)S_GiftInfo.SendType.Campaign_Gift:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Campaign_Reward);
					}
					break;

				// 세계 정벌 보상
				case (int)S_GiftInfo.SendType.Event_WC_Ranking:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_WC_Reward);
					}
					break;

				// 콜로세움 보상
				case (int)S_GiftInfo.SendType.Colosseum_Ranking:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Colosseum_Reward);
					}
					break;

				// 라운지 이벤트 오픈
				case (int)S_GiftInfo.SendType.Extra_EC_Open:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_EC_Open);
					}
					break;

				// 라운지 이벤트 지원
				case (int)S_GiftInfo.SendType.Extra_EC_Support:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_EC_Friend_Help);
					}
					break;

				// 라운지 이벤트
				case (int)S_GiftInfo.SendType.Extra_EC_Reward:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_EC_Reward);
					}
					break;

				// Vip 일일보급
				case (int)S_GiftInfo.SendType.Vip_Team_Retention:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Vip_Reward);
					}
					break;

				// 고대의 탑
				case (int)S_GiftInfo.SendType.Dungeon_Ancient:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eDungeon_Ancient_Name);
					}
					break;

				// 창조의 제단
				case (int)S_GiftInfo.SendType.Dungeon_Creation:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eDungeon_Create_Name);
					}
					break;

				// 계정 활성화
				case (int)S_GiftInfo.SendType.Account_Activation:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Achievement_Reward);
					}
					break;

				// 쿠폰
				case (int)S_GiftInfo.SendType.Gift_Coupon:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Coupon_Reward);
					}
					break;

				// 마일리지 지급
				case (int)S_GiftInfo.SendType.Stat_Mileage_Add:
					{
						// Mileage gifts pick their text by event_index; only 1, 2 and 3 set one.
						switch (mSGiftInfo.event_index)
						{
							// 매일 접속
							case 1:
								lbName.text = MessageManager.GetMessage(MessageID.eMail_Mileage_DailyLogin);
								break;

							// 스테이지 클리어
							case 2:
								lbName.text = MessageManager.GetMessage(MessageID.eMail_Mileage_MissionComplete);
								break;

							// 주말 보너스
							case 3:
								lbName.text = MessageManager.GetMessage(MessageID.eMail_Mileage_Weekend);
								break;
						}
					}
					break;

				// vip 보상
				case (int)S_GiftInfo.SendType.Vip_Benefit:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_VIP_Benefit);
					}
					break;

				// 튜토리얼 보상
				case (int)S_GiftInfo.SendType.Account_Tutorial:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Tutorial_Reward);
					}
					break;

				// 라운지 이벤트 도우미
				case (int)S_GiftInfo.SendType.Extra_EC_Percent:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_EC_Friend_Help);
					}
					break;

				// 심연의 탑
				case (int)S_GiftInfo.SendType.Dungeon_AbyssTower:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eDungeon_AbyssTower_Name);
					}
					break;

				// 유저 레벨업 보상
				case (int)S_GiftInfo.SendType.User_LevelUp:
					{
						// event_index is passed as the format argument of the level-up message.
						lbName.text = MessageManager.GetMessage(MessageID.eMail_User_LevelUp, new object[] { mSGiftInfo.event_index });
					}
					break;

				// 패키지 구매 보상
				case (int)S_GiftInfo.SendType.PackageEvent_Buy:
					{
						// event_index is used as the package id; a package missing from the table
						// falls back to a generic package message.
						PackageInfo packageInfo = PackageTable.GetPackageInfo((int)mSGiftInfo.event_index);
						if (packageInfo == null)
							lbName.text = MessageManager.GetMessage(MessageID.eMail_Package_Item);
						else
							lbName.text = packageInfo.GetName;
					}
					break;

				// 첫 유료 구입 보너스
				case (int)S_GiftInfo.SendType.First_Buy_Bonus:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Cash_First_Buy_Bunus);
					}
					break;

				// 특별 선물
				case (int)S_GiftInfo.SendType.Gift_Special:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_SpecialGift, new object[] { mSGiftInfo.event_index });
					}
					break;

				// 뽑기 오버플로우
				case (int)S_GiftInfo.SendType.Gacha_Overflow:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Gacha_Overflow);
					}
					break;

				// '핫타임' 핫타임 이벤트 보상 지급
				case (int)S_GiftInfo.SendType.HotTime_Success:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_HotTime_Event);
					}
					break;

				// 체크 보상
				case (int)S_GiftInfo.SendType.CheckSuccess_Reward:
					{
						lbName.text = MessageManager.GetMessage(MessageID.eMail_Check_Reward);
					}
					break;

				// 개발중 보상
				case (int)S_GiftInfo.SendType.Dev_Only0:
				case (int)S_GiftInfo.SendType.Dev_Only1:
					{
						// Both send types share one message.
						lbName.text = MessageManager.GetMessage(MessageID.eMail_GM_Gift);
					}
					break;
			}
		}
	}

	/// <summary>
	/// The three optional icons are hidden up front and each gift_type case re-enables only what it
	/// uses, so an unhandled type shows none of them. When a table lookup returns null the
	/// description is left untouched.
	/// </summary>
	private void SetItemInfo()
	{
		// 기본적으로 숨김
		NGUITools.SetActive(texIcon.gameObject, false);
		NGUITools.SetActive(spIcon.gameObject, false);
		NGUITools.SetActive(spBoxType.gameObject, false);

		switch (mSGiftInfo.gift_type)
		{
			// 아이템
			case S_GiftInfo.GiftType.ITEM:
				{
					NGUITools.SetActive(spIcon.gameObject, true);
					NGUITools.SetActive(spBoxType.gameObject, false);

					ItemInfo itemInfo = ItemTable.GetItemInfo(mSGiftInfo.item_index);
					if (itemInfo != null)
					{
						spIcon.spriteName = itemInfo.icon_name;
						// The quantity goes through Utility.InsertComma before being appended
						// after an "x".
						lbDesc.text = string.Format("{0} x{1}", itemInfo.GetItemName, Utility.InsertComma(mSGiftInfo.item_quantity));
					}
				}
				break;

			// 영웅
			case S_GiftInfo.GiftType.HERO:
				{
					NGUITools.SetActive(texIcon.gameObject, true);

					CardInfo cardInfo = CardTable.GetCardInfo(mSGiftInfo.item_index);
					if (cardInfo != null)
					{
						ImageManager.LoadImage(texIcon, ImageManager.ImageType.Hero_Mini, cardInfo.image_name);
						spIconFrame.spriteName = "frame_item_on";
						Utility.SetCardStar(spStar, cardInfo);
						lbDesc.text = string.Format("{0} ★{1}", cardInfo.GetName, cardInfo.grade);
					}
				}
				break;

			// 장비
			case S_GiftInfo.GiftType.EQUIP:
				{
					NGUITools.SetActive(texIcon.gameObject, true);

					EquipInfo equipInfo = EquipTable.GetEquipInfo(mSGiftInfo.item_index);
					if (equipInfo != null)
					{
						ImageManager.LoadImage(texIcon, ImageManager.ImageType.EquipIcon, equipInfo.icon_name);
						spIconFrame.spriteName = equipInfo.GetEquipFrame;
						Utility.SetItemStar(spStar, equipInfo);
						lbDesc.text = equipInfo.GetEquipName;
					}
				}
				break;

			// 버프
			case S_GiftInfo.GiftType.BUFF:
				{
					NGUITools.SetActive(spIcon.gameObject, true);
					NGUITools.SetActive(spBoxType.gameObject, false);

					CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(mSGiftInfo.item_index);
					if (buffInfo != null)
					{
						spIcon.spriteName = buffInfo.iconName;
						// Integer division truncates: a duration_time of 5400 shows 90, and 90
						// shows 1.
						string remainTime = MessageManager.GetMessage(MessageID.eFriend_Min, new object[] { buffInfo.duration_time / 60 });
						lbDesc.text = string.Format("{0} ({1})", buffInfo.GetName, remainTime);
					}
				}
				break;

			// 히든샵
			case S_GiftInfo.GiftType.HIDDEN_SHOP:
				{
					NGUITools.SetActive(spIcon.gameObject, true);
					NGUITools.SetActive(spBoxType.gameObject, false);

					spIcon.spriteName = "icon_blackmarket";
					lbDesc.text = MessageManager.GetMessage(MessageID.eMail_Desc_BlackMarket);
				}
				break;

			// 상자
			case S_GiftInfo.GiftType.RANDOM_BOX:
				{
					NGUITools.SetActive(spIcon.gameObject, true);

					RandomBoxInfo boxInfo = RandomBoxTable.GetRandomBoxInfo(mSGiftInfo.item_index);
					if (boxInfo != null)
					{
						spIcon.spriteName = boxInfo.icon_name;
						lbDesc.text = boxInfo.GetName;

						// The box-type sprite appears only for equipment boxes; item boxes keep it
						// hidden.
						bool isActive = boxInfo.box_type == RandomBoxInfo.BoxType.EQUIP;
						NGUITools.SetActive(spBoxType.gameObject, isActive);
						if (isActive)
						{
							spBoxType.spriteName = boxInfo.GetEquipTypeName;
						}
					}
				}
				break;

			case S_GiftInfo.GiftType.GIFT_CARD:
				{
					NGUITools.SetActive(spIcon.gameObject, true);
					NGUITools.SetActive(spBoxType.gameObject, false);

					spIcon.spriteName = "icon_christmas_letter";

					// event_index picks the table: below 200 it is a package id, 200 and above a
					// shop id. For example 150 goes to PackageTable and 200 to ShopTable.
					if (mSGiftInfo.event_index < 200)
					{
						PackageInfo packageInfo = PackageTable.GetPackageInfo((int)mSGiftInfo.event_index);
						if (packageInfo != null)
						{
							lbDesc.text = packageInfo.GetName;
						}
					}
					else
					{
						ShopInfo shopInfo = ShopTable.GetShopInfo((int)mSGiftInfo.event_index);
						if (shopInfo != null)
						{
							lbDesc.text = shopInfo.GetName;
						}
					}
				}
				break;
		}
	}

	/// 보낸 사람 텍스쳐 설정
	private void SetTexture()
	{
		// Two literal event_type values load a hero mini image keyed by event_index. Otherwise the
		// comparison is numeric on the SendType value: every type at or above PackageEvent_Buy
		// gets the localized icon and all lower ones the aide icon, so the literal check must come
		// first.
		if (mSGiftInfo.event_type == 2 || mSGiftInfo.event_type == 17)
		{
			ImageManager.LoadHeroMiniImage(texSendUser, (int)mSGiftInfo.event_index);
		}
		else if (mSGiftInfo.event_type >= (int)S_GiftInfo.SendType.PackageEvent_Buy)
		{
			ImageManager.LoadImage(texSendUser, ImageManager.ImageType.Localization_Text, "icon_mail_gm_ar");
		}
		else
		{
			ImageManager.LoadImage(texSendUser, ImageManager.ImageType.Mini_BG, "icon_mail_aide");
		}
	}

	// ========================================================
	#region :: 메일 수령 처리
	// ========================================================
	public void Click_Recv()
	{
		// 영웅 칸 부족할 경우
		if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.HERO && MonoSingleton<UserInfo>.Instance.CardList.Count >= MonoSingleton<UserInfo>.Instance.CardSlot)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Hero_Slot), 2f);
			return;
		}

		// 장비 칸 부족할 경우
		int nCurrEquipSlot = MonoSingleton<UserInfo>.Instance.EquipList.Count;
		// Read once and reused by the random box check below.
		if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.EQUIP && nCurrEquipSlot >= MonoSingleton<UserInfo>.Instance.EquipSlot)
		{
			MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Equip_Slot), 2f);
			return;
		}

		// A random box needs a free equipment slot only when it is an equipment box; item boxes,
		// and boxes missing from the table, pass.
		if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.RANDOM_BOX)
		{
			RandomBoxInfo bInfo = RandomBoxTable.GetRandomBoxInfo(mSGiftInfo.item_index);
			if (bInfo != null && bInfo.box_type == RandomBoxInfo.BoxType.EQUIP && nCurrEquipSlot >= MonoSingleton<UserInfo>.Instance.EquipSlot)
			{
				MonoSingleton<UIManager>.Instance.ShowNotice(MessageManager.GetMessage(MessageID.eNotEnough_Equip_Slot), 2f);
				return;
			}
		}

		// FP가 꽉차는 경우
		if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.ITEM && mSGiftInfo.item_index == 1003 && (MonoSingleton<UserInfo>.Instance.FP + mSGiftInfo.item_quantity) > GameInfoTable.MAX_FP)
		{
			// Applies only to ITEM gifts with item_index 1003. Example: with FP 990, quantity 20
			// and a cap of 1000, 1010 exceeds it and the dialog opens; its callback reaches
			// SendTakeGift with the choice, so cancelling sends nothing.
			MonoSingleton<UIManager>.Instance.ShowDialog(MessageManager.GetMessage(MessageID.eMailBox_Warning_FP_MAX), SendTakeGift, isTwoBtn:true);
			return;
		}

		// 선물 카드는 아래와 같이 출력한다.
		if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.GIFT_CARD)
		{
			// Gift cards open the letter view with both messages instead of sending at once;
			// LetterUI is given SendTakeGift to call. MailBoxUI.Process_AllRecv skips gift cards
			// and random boxes altogether.
			LetterUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.LetterUI) as LetterUI;
			ui.SetLetter(mSGiftInfo.message, mSGiftInfo.extra_message, SendTakeGift);
		}
		else
		{
			// All checks passed, so the request goes out without a prompt.
			SendTakeGift(true);
		}
	}

	/// 선물상자 수령 패킷
	private void SendTakeGift(bool isOK)
	{
		// Dialog callbacks pass false on cancel, which ends the claim here.
		if (isOK == false)
			return;

		// 패킷
		TakeGiftPacket req = new TakeGiftPacket(mSGiftInfo);
		MonoSingleton<NetworkManager>.Instance.Send(req, result =>
		{
			// The response is parsed with false as the last argument; MailBoxUI.Process_AllRecv
			// parses its responses with true.
			TakeGiftPacket packet = new TakeGiftPacket(result, mSGiftInfo, false);
			if (packet.ErrorCode == 0)
			{
				// Status 1 skips the reward display but still runs the level-up check and the
				// callback, so the gift leaves the list; any other status or a nonzero ErrorCode
				// leaves the row as it is.
				if (packet.StatusCode == 0 || packet.StatusCode == 1)
				{
					// 성공
					if (packet.StatusCode == 0)
					{
						if (mSGiftInfo.gift_type == S_GiftInfo.GiftType.RANDOM_BOX)
						{
							RandomBoxInfo boxInfo = RandomBoxTable.GetRandomBoxInfo(mSGiftInfo.item_index);
							RandomBoxOpenUI ui = MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.RandomBoxOpenUI) as RandomBoxOpenUI;
							// Item boxes show the item index and count from the response,
							// equipment boxes the equipment; any other box type opens the popup
							// without setting it.
							if (boxInfo.box_type == RandomBoxInfo.BoxType.ITEM)
							{
								ui.SetItem(boxInfo, packet.GetItemIndex, packet.GetItemCount);
							}
							else if (boxInfo.box_type == RandomBoxInfo.BoxType.EQUIP)
							{
								ui.SetEquip(boxInfo, packet.GetEquip);
							}
						}
						else
						{
							ShowNotice();
						}
					}

					// 유저 레벨업
					if (packet.IsLevelUp)
					{
						// Opened after each single claim; during receive-all MailBoxUI instead
						// collects IsLevelUp and opens this screen once at the end.
						MonoSingleton<UIManager>.Instance.OpenUI(UI_ID.UserLevelUpUI);
					}

					// 콜백
					if (mSendCallback != null)
						mSendCallback(mSGiftInfo);
				}
			}
		});
	}

	/// 선물 수령 완료 표시
	private void ShowNotice()
	{
		// Only five gift types build a message; any other type returns without a notice.
		string msg = string.Empty;

		switch (mSGiftInfo.gift_type)
		{
			// 아이템
			case S_GiftInfo.GiftType.ITEM:
				{
					ItemInfo itemInfo = ItemTable.GetItemInfo(mSGiftInfo.item_index);
					msg = MessageManager.GetMessage(MessageID.eMailBox_GetItem, new object[] { itemInfo.GetItemName, mSGiftInfo.item_quantity });
				}
				break;

			// 영웅
			case S_GiftInfo.GiftType.HERO:
				{
					CardInfo cardInfo = CardTable.GetCardInfo(mSGiftInfo.item_index);
					msg = MessageManager.GetMessage(MessageID.eMailBox_GetHero, new object[] { cardInfo.GetName, cardInfo.grade });
				}
				break;

			// 장비
			case S_GiftInfo.GiftType.EQUIP:
				{
					EquipInfo equipInfo = EquipTable.GetEquipInfo(mSGiftInfo.item_index);
					// Equipment reuses the hero-format message with the equipment name and a
					// rarity message whose ID is 110006 + rarity − 1, so rarity 1 reads ID 110006
					// and rarity 3 reads 110008.
					msg = MessageManager.GetMessage(MessageID.eMailBox_GetHero, new object[] { MessageManager.GetMessage(equipInfo.name_id), MessageManager.GetMessage((MessageID)(110006 + equipInfo.rarity - 1)) });
				}
				break;

			// 버프
			case S_GiftInfo.GiftType.BUFF:
				{
					CampaignBuffInfo buffInfo = CampaignBuffTable.GetCampaignBuffInfo(mSGiftInfo.item_index);
					// Same truncating division as the description: 5400 shows 90.
					msg = MessageManager.GetMessage(MessageID.eMailBox_GetBuff, new object[] { buffInfo.GetName, buffInfo.duration_time / 60 });
				}
				break;

			// 히든샵
			case S_GiftInfo.GiftType.HIDDEN_SHOP:
				{
					msg = MessageManager.GetMessage(MessageID.eMailBox_GetBlackMarket);
				}
				break;

			default:
				return;
		}

		MonoSingleton<UIManager>.Instance.ShowNotice(msg, 2.0f);
	}
	#endregion
}
