/*
 * Fills the packet factory's table by pairing each packet or data type with an integer, running
 * from 0 to 218 with no gap and no number used twice. RegisterPackets overrides a hook of
 * PacketFactoryImpl and makes one RegisterPacket call per type. Types named CM_ and SM_ and data
 * types such as Card or GamerInfo all share this one sequence, and a type's number depends only on
 * the literal written beside it, not on its position in the list.
 */
namespace TeenPatti.Network
{
	using BranoVex.Network.Packets;
	using TeenPatti.Network.Packets;

	/// <summary>
	/// Factory for manufacturing packet instances from client/server packets.
	/// </summary>
	public class TeenPattiPacketFactory : PacketFactoryImpl
	{
		
		/// <summary>
		/// Registers the generated packet map as part of this factory.
		/// </summary>
		protected override void RegisterPackets()
		{
			// Each number is tied to its type by this call alone; editing or swapping a literal
			// changes which type that number stands for, while moving a line without touching its
			// literal changes nothing.
			this.RegisterPacket<ActiveSideShowData>(0);
			this.RegisterPacket<SM_BATCHED_PACKET>(1);
			// Types named REMOVED_ or OLD_ stay registered under their numbers, so every type
			// after them keeps its own number.
			this.RegisterPacket<REMOVED_BotSeat_V103>(2);
			this.RegisterPacket<OLD_CM_BET_1300>(3);
			this.RegisterPacket<CM_CHANGE_AVATAR>(4);
			this.RegisterPacket<OLD_CM_CREATE_PRIVATE_TABLE_1200>(5);
			this.RegisterPacket<OLD_CM_DEVICE_AUTH_V105>(6);
			this.RegisterPacket<OLD_CM_FACEBOOK_AUTH_V105>(7);
			this.RegisterPacket<CM_FB_INVITES_REQUEST>(8);
			this.RegisterPacket<CM_FOLD>(9);
			this.RegisterPacket<CM_FRIEND_INVITATION_RESPONSE>(10);
			this.RegisterPacket<CM_GAME_REQUEST_RESPONSE>(11);
			this.RegisterPacket<CM_GOOGLE_APP_PURCHASE>(12);
			this.RegisterPacket<CM_LEAVE_TABLE>(13);
			this.RegisterPacket<CM_PROFILE_REQUEST>(14);
			this.RegisterPacket<CM_REGISTER_DEVICE_PUSH_NOTIFICATION>(15);
			this.RegisterPacket<CM_REMOVE_FRIEND>(16);
			this.RegisterPacket<REMOVED_CM_REPORT_NEW_FB_FRIENDS_V103>(17);
			this.RegisterPacket<CM_REQUEST_JOIN_GAME_V103>(18);
			this.RegisterPacket<CM_REQUEST_LEADERBOARD>(19);
			this.RegisterPacket<CM_SEE_CARDS>(20);
			this.RegisterPacket<CM_SEND_FRIEND_INVITATION>(21);
			this.RegisterPacket<CM_SEND_GAME_REQUEST>(22);
			this.RegisterPacket<CM_SEND_CHAT_MESSAGE_TO_TABLE>(23);
			this.RegisterPacket<CM_SHOW>(24);
			this.RegisterPacket<CM_SIDE_SHOW>(25);
			this.RegisterPacket<CM_SIDE_SHOW_RESPONSE>(26);
			this.RegisterPacket<CM_TEENPATTI_GAME_BASE_PACKET>(27);
			// From 28 to 42 the entries are mostly types without a CM_ or SM_ name, such as Card
			// and FriendData, numbered exactly like the packets.
			this.RegisterPacket<Card>(28);
			this.RegisterPacket<FriendData>(29);
			this.RegisterPacket<FriendDataStats>(30);
			this.RegisterPacket<REMOVED_FriendJoinedTableNotification>(31);
			this.RegisterPacket<REMOVED_FriendNotification>(32);
			this.RegisterPacket<REMOVED_FriendOnlineEventNotification>(33);
			this.RegisterPacket<GameRequest>(34);
			this.RegisterPacket<GamerInfo>(35);
			this.RegisterPacket<LeaderBoardPlayer>(36);
			this.RegisterPacket<REMOVED_Notification>(37);
			// PING and PONG hold 38 and 39 in the same sequence as every other type.
			this.RegisterPacket<PING>(38);
			this.RegisterPacket<PONG>(39);
			this.RegisterPacket<PlayerInfoPacketData>(40);
			this.RegisterPacket<REMOVED_PlayerSeat_V103>(41);
			this.RegisterPacket<PublicPlayerStats>(42);
			// Every entry from 43 to 87 is an SM_ type.
			this.RegisterPacket<SM_ACCEPT_GAME_REQUEST_RESPONSE>(43);
			this.RegisterPacket<SM_AUTH_RESPONSE>(44);
			this.RegisterPacket<SM_BET>(45);
			this.RegisterPacket<SM_CHARACTER_CREATION_REWARD>(46);
			this.RegisterPacket<SM_CHIPS_UPDATED_OLD>(47);
			this.RegisterPacket<SM_CONNECTION_CLOSED>(48);
			this.RegisterPacket<SM_CONNECT_TO_FACEBOOK_RESULT>(49);
			this.RegisterPacket<SM_DAILY_REWARD>(50);
			this.RegisterPacket<SM_END_OF_BLINDS>(51);
			this.RegisterPacket<SM_FB_INVITE_RESPONSE>(52);
			this.RegisterPacket<SM_FOLDED>(53);
			this.RegisterPacket<SM_FRIEND_ACCEPTED_INVITATION>(54);
			this.RegisterPacket<SM_FRIEND_INFO>(55);
			this.RegisterPacket<SM_FRIEND_INVITATION>(56);
			this.RegisterPacket<SM_FULL_GAME_STATE>(57);
			this.RegisterPacket<SM_GAME_BONUS>(58);
			this.RegisterPacket<SM_GAME_FINISHED_REMOVED_IN_1400>(59);
			this.RegisterPacket<SM_GAME_REQUESTS>(60);
			this.RegisterPacket<SM_GAME_START>(61);
			this.RegisterPacket<SM_PURCHASE_RESPONSE>(62);
			this.RegisterPacket<SM_INIT>(63);
			this.RegisterPacket<SM_INSUFFICIENT_TABLE_BALANCE>(64);
			this.RegisterPacket<SM_MY_CARDS>(65);
			this.RegisterPacket<SM_NEW_TABLE_SEAT>(66);
			this.RegisterPacket<SM_NOTIFICATION>(67);
			this.RegisterPacket<SM_PLAYER_INFO>(68);
			this.RegisterPacket<SM_PLAYER_SAW_CARDS>(69);
			this.RegisterPacket<SM_POT_OVERFLOW>(70);
			this.RegisterPacket<SM_PROFILE_RESPONSE>(71);
			this.RegisterPacket<SM_PUBLIC_CHAT_MESSAGE>(72);
			this.RegisterPacket<SM_REMOVED_FROM_TABLE_TIMEDOUT>(73);
			this.RegisterPacket<SM_REMOVE_FRIEND>(74);
			this.RegisterPacket<SM_REMOVE_TABLE_SEAT>(75);
			this.RegisterPacket<SM_REQUEST_RESPONSE>(76);
			this.RegisterPacket<SM_RESPONSE_LEADERBOARD>(77);
			this.RegisterPacket<SM_SHOW_RESULT_REMOVED_IN_1400>(78);
			this.RegisterPacket<SM_SIDE_SHOW_ACCEPTED>(79);
			this.RegisterPacket<SM_SIDE_SHOW_ACCEPTED_DETAILS>(80);
			this.RegisterPacket<SM_SIDE_SHOW_REJECTED>(81);
			this.RegisterPacket<SM_SIDE_SHOW_REQUESTED>(82);
			this.RegisterPacket<SM_STATS_UPDATED>(83);
			this.RegisterPacket<SM_TABLE_INFO>(84);
			this.RegisterPacket<SM_TABLE_UPDATE_INFO>(85);
			this.RegisterPacket<SM_TIMED_OUT>(86);
			this.RegisterPacket<SM_TURN_START>(87);
			// Entries 88 to 93 return to data types; after 93 each newly registered type takes the
			// next free number.
			this.RegisterPacket<SeatHand>(88);
			this.RegisterPacket<SideShowData>(89);
			this.RegisterPacket<REMOVED_TableSeat_V103>(90);
			this.RegisterPacket<TableSeatPacketData>(91);
			this.RegisterPacket<TeenpattiGameConfig>(92);
			this.RegisterPacket<TeenpattiHand>(93);
			// From 94 on, CM_, SM_ and data types are mixed in one run rather than grouped by
			// kind.
			this.RegisterPacket<CM_ITUNES_VERIFY_TRANSACTION>(94);
			// CM_REQUEST_JOIN_GAME takes 95 while CM_REQUEST_JOIN_GAME_V103 keeps 18; both stay
			// registered, each under its own number.
			this.RegisterPacket<CM_REQUEST_JOIN_GAME>(95);
			this.RegisterPacket<SM_CONFIG>(96);
			this.RegisterPacket<SM_SET_SHUTDOWN_STATE>(97);
			this.RegisterPacket<SM_VIP_BADGE>(98);
			this.RegisterPacket<CM_COLLECT_TREASURE_CHEST>(99);
			this.RegisterPacket<SM_TREASURE_CHEST_COLLECTION_FAILED>(100);
			this.RegisterPacket<SM_TREASURE_CHEST_COLLECTION_SUCCESS>(101);
			this.RegisterPacket<SM_TREASURE_CHEST_TIME>(102);
			this.RegisterPacket<CM_RATED_APP>(103);
			this.RegisterPacket<DailyRewardConfigPacketData>(104);
			this.RegisterPacket<DayConfigPacketData>(105);
			this.RegisterPacket<SM_CHIPS_BALANCE_FOR_TABLE>(106);
			this.RegisterPacket<SM_GAMER_STATUS_CHANGED_REMOVED_IN_1400>(107);
			this.RegisterPacket<SM_ONE_TIME_BONUSES_STATUS>(108);
			this.RegisterPacket<SM_RATED_APP_FAILED>(109);
			this.RegisterPacket<SM_RATED_APP_SUCCES>(110);
			this.RegisterPacket<SM_FRIEND_INVITATION_DENIED>(111);
			this.RegisterPacket<CM_BUY_GIFT>(112);
			this.RegisterPacket<CM_CHANGE_DEALER>(113);
			this.RegisterPacket<CM_TIP_DEALER>(114);
			this.RegisterPacket<DealerPacketData>(115);
			// DealerPacketData and GiftPacketData at 115 and 116 sit inside the run of dealer and
			// gift CM_ and SM_ types from 112 to 121.
			this.RegisterPacket<GiftPacketData>(116);
			this.RegisterPacket<SM_BOUGHT_GIFT>(117);
			this.RegisterPacket<SM_CHANGE_DEALER_FAILED>(118);
			this.RegisterPacket<SM_DEALER_CHANGED>(119);
			this.RegisterPacket<SM_PLAYER_TIPPED_DEALER>(120);
			this.RegisterPacket<SM_TIP_DEALER_FAILED>(121);
			this.RegisterPacket<REMOVED_MessageNotification>(122);
			this.RegisterPacket<SM_SIDESHOW_ENABLED>(123);
			// CM_DEVICE_AUTH_REMOVED_IN_1400 and CM_FACEBOOK_AUTH_REMOVED_IN_1400 keep 124 and
			// 125, even though further auth types are registered at 174, 175, 211 and 212.
			this.RegisterPacket<CM_DEVICE_AUTH_REMOVED_IN_1400>(124);
			this.RegisterPacket<CM_FACEBOOK_AUTH_REMOVED_IN_1400>(125);
			this.RegisterPacket<SM_GOLD_UPDATED>(126);
			this.RegisterPacket<SM_CHANGED_AVATAR>(127);
			this.RegisterPacket<SM_EXP_UPDATED>(128);
			// AvatarPacketData takes 129 between SM_EXP_UPDATED and SM_AVATARS_CONFIG, so data
			// types are numbered wherever they are appended.
			this.RegisterPacket<AvatarPacketData>(129);
			this.RegisterPacket<SM_AVATARS_CONFIG>(130);
			this.RegisterPacket<SM_AVATAR_CHANGE_FAIL>(131);
			this.RegisterPacket<SM_CLIENT_UPDATE_REWARD>(132);
			this.RegisterPacket<CM_BUY_THEME>(133);
			this.RegisterPacket<SM_THEMES_CONFIG>(134);
			this.RegisterPacket<SM_THEME_PURCHASE_RESULT>(135);
			this.RegisterPacket<ThemePacketData>(136);
			this.RegisterPacket<CM_CANCEL_JOIN_GAME>(137);
			this.RegisterPacket<SM_JOIN_GAME_FAILED>(138);
			this.RegisterPacket<CM_UNLOCK_SALE>(139);
			this.RegisterPacket<PurchaseConfigPacketData>(140);
			this.RegisterPacket<SM_PURCHASES_CONFIGURATION>(141);
			this.RegisterPacket<SM_SALES_CONFIGURATION>(142);
			this.RegisterPacket<SM_SALE_UNLOCK_FAILED>(143);
			this.RegisterPacket<SM_UNLOCKED_SALE>(144);
			this.RegisterPacket<SalePacketData>(145);
			this.RegisterPacket<SM_FRIEND_PENDING_REQUESTS>(146);
			this.RegisterPacket<CM_SEND_CHAT_MESSAGE_PRIVATE>(147);
			this.RegisterPacket<SM_PRIVATE_CHAT_MESSAGE>(148);
			this.RegisterPacket<CM_MUTE_PLAYER>(149);
			this.RegisterPacket<CM_UNMUTE_PLAYER>(150);
			this.RegisterPacket<CM_REPORT_ABUSE>(151);
			this.RegisterPacket<CM_CREATE_PRIVATE_TABLE>(152);
			this.RegisterPacket<CM_CHANGE_TABLE_THEME>(153);
			this.RegisterPacket<SM_TABLE_THEME_CHANGED>(154);
			this.RegisterPacket<SM_TABLE_THEME_CHANGE_FAILED>(155);
			this.RegisterPacket<SM_BUY_GIFT_FAILED>(156);
			this.RegisterPacket<SM_REMOVE_SALE>(157);
			// CM_BET is 158, while OLD_CM_BET_1300 keeps 3; the two are separate entries.
			this.RegisterPacket<CM_BET>(158);
			// PotAction, PotResultPacketData and PotInfo take 159, 162 and 164, interleaved with
			// SM_ types.
			this.RegisterPacket<PotAction>(159);
			this.RegisterPacket<SM_SHOW_REQUESTED>(160);
			// SM_GAME_FINISHED at 161 and SM_GAME_FINISHED_REMOVED_IN_1400 at 59 are separate
			// types with separate numbers, as are SM_GAMER_STATUS_CHANGED at 163 and its
			// REMOVED_IN_1400 form at 107.
			this.RegisterPacket<SM_GAME_FINISHED>(161);
			this.RegisterPacket<PotResultPacketData>(162);
			this.RegisterPacket<SM_GAMER_STATUS_CHANGED>(163);
			this.RegisterPacket<PotInfo>(164);
			this.RegisterPacket<PrivateTablePacketData>(165);
			this.RegisterPacket<SM_PRIVATE_TABLES_TEMPLATES>(166);
			this.RegisterPacket<DealerTemplatePacketData>(167);
			this.RegisterPacket<GiftTemplatePacketData>(168);
			this.RegisterPacket<SM_DEALER_TEMPLATES>(169);
			this.RegisterPacket<SM_GIFT_TEMPLATES>(170);
			this.RegisterPacket<LevelTemplatePacketData>(171);
			this.RegisterPacket<SM_LEVEL_TEMPLATES>(172);
			// 173 to 175 hold the auth types named REMOVED_IN_156; CM_AUTH_BASE and the device and
			// Facebook auth types take 210 to 212.
			this.RegisterPacket<CM_AUTH_BASE_REMOVED_IN_156>(173);
			this.RegisterPacket<CM_DEVICE_AUTH_REMOVED_IN_156>(174);
			this.RegisterPacket<CM_FACEBOOK_AUTH_REMOVED_IN_156>(175);
			this.RegisterPacket<ClientActionLinkInfo>(176);
			this.RegisterPacket<SM_EXECUTE_POT_ACTIONS>(177);
			this.RegisterPacket<GenericPopupButton>(178);
			this.RegisterPacket<GenericPopupInfo>(179);
			this.RegisterPacket<SM_DISPLAY_POPUPS>(180);
			// 181 to 191 register the SweepStake data, CM_ and SM_ types as one run.
			this.RegisterPacket<SweepStakeInfo>(181);
			this.RegisterPacket<SweepStakeRankEntry>(182);
			this.RegisterPacket<SweepStakeRanking>(183);
			this.RegisterPacket<SweepStakeShortInfo>(184);
			this.RegisterPacket<CM_REQUEST_SWEEPSTAKE_LIST>(185);
			this.RegisterPacket<CM_SWEEPSTAKE_DETAILS>(186);
			this.RegisterPacket<CM_SWEEPSTAKE_RANKING>(187);
			this.RegisterPacket<SM_SWEEPSTAKE_DETAILS>(188);
			this.RegisterPacket<SM_SWEEPSTAKE_LIST>(189);
			this.RegisterPacket<SM_SWEEPSTAKE_RANKING>(190);
			this.RegisterPacket<SM_NO_SWEEP_STAKES>(191);
			this.RegisterPacket<CM_JOIN_OTHER_GAME>(192);
			this.RegisterPacket<SM_JOIN_OTHER_GAME_RESULT>(193);
			this.RegisterPacket<SM_CONSUME_PUSHNOTIFICATION_KEY>(194);
			this.RegisterPacket<SM_NOT_ENOUGH_CHIPS_TO_CONTINUE_AT_TABLE>(195);
			this.RegisterPacket<SM_FRIEND_STATE_CHANGE>(196);
			// 197 to 205 register the SNG template, join, waiting and result types as one run.
			this.RegisterPacket<SM_SNG_TEMPLATES>(197);
			this.RegisterPacket<SngTemplatePD>(198);
			this.RegisterPacket<CM_CANCEL_SNG_JOIN>(199);
			this.RegisterPacket<CM_JOIN_SNG>(200);
			this.RegisterPacket<SM_CURRENT_PLAYER_REMOVED_FROM_SNG>(201);
			this.RegisterPacket<SM_JOIN_SNG_FAILED>(202);
			this.RegisterPacket<SM_SNG_WAITING>(203);
			this.RegisterPacket<SngWaitingPlayerInfo>(204);
			this.RegisterPacket<SM_SNG_RESULT>(205);
			// SM_CHIPS_UPDATED takes 206, while SM_CHIPS_UPDATED_OLD keeps 47.
			this.RegisterPacket<SM_CHIPS_UPDATED>(206);
			this.RegisterPacket<SM_CREATE_BOOT>(207);
			this.RegisterPacket<SM_PLAYER_AT_TABLE_CHIPS_UPDATED>(208);
			this.RegisterPacket<SM_GAME_CONFIG_UPDATE>(209);
			this.RegisterPacket<CM_AUTH_BASE>(210);
			this.RegisterPacket<CM_DEVICE_AUTH>(211);
			this.RegisterPacket<CM_FACEBOOK_AUTH>(212);
			this.RegisterPacket<ClientVersionHolder>(213);
			// 214 to 217 are the CM_BOKU and SM_BOKU types.
			this.RegisterPacket<CM_BOKU_VERIFY_TRANSACTION>(214);
			this.RegisterPacket<CM_BOKU_PREPARE_PURCHASE>(215);
			this.RegisterPacket<SM_BOKU_BUY_URL>(216);
			this.RegisterPacket<SM_BOKU_PREPARE_FAILED>(217);
			// 218 is the highest number; with no gaps below it, the next number free for a new
			// type is 219.
			this.RegisterPacket<CM_CLIENT_DETAILS>(218);
		}
	}
}
