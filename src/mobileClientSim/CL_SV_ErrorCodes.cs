/*
 * Numbers the server's error codes; a member with no assigned value is one more than the member
 * above it.
 */
namespace mobileClientSim
{
    public enum CL_SV_ErrorCodes
    {
        /// <summary>
        /// Numbering starts at 92, so the name-check codes below run 93 through 98.
        /// </summary>
        ER_CCR_OK = 92,
        ER_CCR_NullName,
        ER_CCR_InvalidName,
        ER_CCR_NameTooLong,
        ER_CCR_NameTooShort,
        ER_CCR_NameNumberStart,
        ER_CCR_ForbiddenNouns,
        /// <summary>
        /// Assigning 101 leaves 99 and 100 unused; counting resumes here and ends at 135 with
        /// ER_SingleGroupNoRomantic.
        /// </summary>
        ER_CCR_AlreadyExist = 101,
        ER_CCR_ListFull,
        ER_NoSongExist,
        ER_NeedRoomMaster,
        ER_CannotChatToSelf,
        ER_NeedChatObject,
        ER_ChatContentTooLong,
        ER_AlreadyEquip,
        ER_CannotEquip,
        CR_NoExistMallItem,
        CR_NoEnoughGold,
        CR_DayUseGoldLimit,
        ER_PACK_IS_FULL,
        ER_Player_no_Exist,
        ER_Wishes_Duplicate,
        ER_Wishes_no_Exist,
        ER_Wishes_fulfil_no_item,
        ER_Wishes_his_PACK_IS_FULL,
        ER_Wishes_LIST_IS_FULL,
        ER_ExpGain1,
        ER_ExpLose,
        ER_Attention_Error_Result,
        ER_Cancel_Attention_Error_Result,
        ER_BINDING_ACCOUNT_ERROR,
        ER_CCR_ForbiddenSignature,
        ER_WorldSpeaker_NotExist,
        ER_CCR_ForbiddenMoodTips,
        ER_CCR_ForbiddenImpressionTips,
        ER_GoldGain,
        ER_GoldLose,
        ER_Wishes_YouHavePermanent,
        SexRateDiffNoRomantic,
        ER_DanceStartedNoAllowJoin,
        ER_RoomFullOrSexFull,
        ER_SingleGroupNoRomantic,
        /// <summary>
        /// These assigned values skip 136 and 137 and stay fixed even if members are inserted above
        /// them.
        /// </summary>
        ER_BGoldGain = 138,
        ER_BGoldLose = 139,
    };
}
