/*
 * Defines string constants whose values are the key texts for a user record, "USER_INFO", and its
 * fields: account identifiers, nickname, gold, grade, character selection and state, play and
 * skill counts, version and OS, login times, share data, tag and banner reward data. Code looks
 * keys up through these constants, so renaming a constant is harmless but changing its value
 * changes the key text.
 */
using UnityEngine;

public class GameDBColumns
{
	public const string cUSER_INFO = "USER_INFO";

	public const string cGSN = "GSN";
	public const string cUSN = "USN";
	public const string cBRIBEVEL_LOGIN_ID = "BRIBEVEL_LOGIN_ID";
	public const string cNICNAME = "NICKNAME";
	public const string cACCOUNT_TYPE = "ACCOUNT_TYPE";
	public const string cGOLD = "GOLD";
	public const string cGRADE = "GRADE";
	public const string cCHAR_SELECTION = "CHAR_SELECTION";
	public const string cCHAR_STATE = "CHAR_STATE";
	public const string cPLAY_COUNT = "PLAY_COUNT";
	public const string cBEST_HEIGHT = "BEST_HEIGHT";
	public const string cFIRST_SKILL_COUNT = "FIRST_SKILL_COUNT";
	public const string cSECOND_SKILL_COUNT = "SECOND_SKILL_COUNT";
	public const string cGAME_VERSION = "GAME_VERSION";
	public const string cOS = "OS";
	public const string cREG_DATE = "REG_DATE";
	public const string cLAST_LOGIN_TIME = "LAST_LOGIN_TIME";
	public const string cLAST_LOGIN_TIME_LOCAL = "LAST_LOGIN_TIME_LOCAL";
	public const string cFACEBOOK_LOGIN = "FACEBOOK_LOGIN";
	public const string cFACEBOOK_SHARE_TIMESTAMP = "FACEBOOK_SHARE_TIMESTAMP";
	public const string cFACEBOOK_SHARE_COUNT = "FACEBOOK_SHARE_COUNT";
	public const string cTAG = "TAG";
	public const string cBANNER_REWARD = "BANNER_REWARD";
	public const string cBANNER_REWARD_TIME = "BANNER_REWARD_TIME";
}
