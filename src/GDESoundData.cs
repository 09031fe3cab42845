/// <summary>
/// Identifies each sound by number: effects run 1001 to 1061 and background music 3001 to 3015,
/// with eff_none as 0 outside both blocks. The thousands digit of every non-zero member matches a
/// SoundType value, so integer division by 1000 takes 1024 to 1 (eEffect) and 3007 to 3 (eBGM);
/// eff_none gives 0, which no SoundType member names.
/// </summary>
public enum SoundID
{
	eff_none = 0,
	eff_touch_button = 1001,
	eff_button_warning = 1002,
	eff_message_popup_open = 1003,
	eff_adv_roulette_down = 1004,
	eff_adv_roulette_tick_loop = 1005,
	eff_adv_roulette_boom = 1006,
	eff_adv_roulette_event_appear = 1007,
	eff_battle_hit_infantry = 1008,
	eff_battle_hit_cavalry = 1009,
	eff_battle_hit_archer = 1010,
	eff_battle_hit_artillery = 1011,
	eff_battle_buff_all = 1012,
	eff_battle_ready_archer = 1013,
	eff_battle_ready_artillery = 1014,
	eff_battle_ready_cavalry = 1015,
	eff_battle_ready_infantry = 1016,
	eff_correct_login = 1017,
	eff_touch_sidepopup_open = 1018,
	eff_touch_sidepopup_close = 1019,
	eff_touch_popup_open = 1020,
	eff_touch_popup_close = 1021,
	eff_card_spin = 1022,
	eff_adv_scenario_select = 1023,
	eff_adv_scenario_dialog = 1024,
	eff_heromanage_arragement = 1025,
	eff_heromanage_release = 1026,
	eff_adv_roulette_exp = 1027,
	eff_adv_roulette_gold = 1028,
	eff_adv_roulette_energy = 1029,
	eff_adv_roulette_equipmentbox_1 = 1030,
	eff_adv_roulette_key = 1031,
	eff_adv_roulette_buff = 1032,
	eff_adv_roulette_soulstone = 1033,
	eff_adv_roulette_hiddenshop = 1034,
	eff_adv_progress_footstep = 1035,
	eff_battle_result_open_all = 1036,
	eff_battle_retry = 1037,
	eff_battle_death_card = 1038,
	eff_adv_roulette_battle_bb = 1039,
	eff_adv_roulette_battle_eb = 1040,
	eff_adv_roulette_battle_nb = 1041,
	eff_adv_roulette_battle_pb = 1042,
	eff_touch_checkbox = 1043,
	eff_adv_roulette_event_change = 1044,
	eff_battle_magiccircle = 1045,
	eff_battle_card_turn = 1046,
	eff_shop_get_hero = 1047,
	eff_heromanage_skill_syn = 1048,
	eff_heromanage_hero_syn = 1049,
	eff_heromanage_hero_upgrade = 1050,
	eff_main_attendance = 1051,
	eff_main_get_collo = 1052,
	eff_heromanage_equip_upgrade_success = 1053,
	eff_heromanage_equip_upgrade_fail = 1054,
	eff_adv_get_buff = 1055,
	eff_adv_spcdungeon_open = 1056,
	eff_shop_get_hero_skip = 1057,
	eff_heromanage_hero_breaklimit = 1058,
	eff_randombox_open = 1059,
	eff_shop_get_10hero_appear = 1060,
	eff_shop_get_10hero = 1061,
	/// <summary>
	/// Music starts a new block at 3001, leaving 1062 through 3000 unused; an effect numbered 2000
	/// or above would divide to 2, which SoundType does not name.
	/// </summary>
	bgm_main = 3001,
	bgm_campaign_1 = 3002,
	bgm_campaign_2 = 3003,
	bgm_title = 3004,
	bgm_lobby = 3005,
	bgm_adv_chapter01 = 3006,
	bgm_adv_battle = 3007,
	bgm_battle_win = 3008,
	bgm_battle_lose = 3009,
	bgm_adv_chapter02 = 3010,
	bgm_adv_boss_battle = 3011,
	bgm_campaign_3 = 3012,
	bgm_week_dungeon_battle = 3013,
	bgm_prologue = 3014,
	bgm_leader_level_up = 3015,
}

/// <summary>
/// Has no member for 0, so default(SoundType) is a value without a name; the values 1 and 3 line up
/// with the two SoundID blocks.
/// </summary>
public enum SoundType
{
	eEffect = 1,
	eBGM = 3,
}
