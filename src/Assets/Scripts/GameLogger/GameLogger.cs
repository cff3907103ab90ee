/*
 * Keeps a persistent first-in, first-out queue of game log records in PlayerPrefs, so queued
 * records survive an app restart until they are dequeued. Callers build a nested LogData subclass
 * and pass it to EnqueueLogData, or call EnqueueBribevelLogin. Either way, _UpdateEnqueueIdx
 * claims the tail slot and a _Write method stores the fields under keys built by _GetLogPrefix.
 * PeekLogData and DequeueLogData read the head slot back through _ReadLogType and the matching
 * _Read method. Head and tail indices are kept both in fields and in PlayerPrefs and wrap around
 * 1000 slots; when the ring is full, the oldest record is overwritten.
 */
using System;
using UnityEngine;

/// <summary>
/// Awake must run before any queue call, because the indices and count stay at zero until Awake
/// loads them from PlayerPrefs; an enqueue made earlier would write slot 0 and overwrite the stored
/// tail index.
/// </summary>
public class GameLogger : MonoBehaviour {
    /// <summary>
    /// Records store their type as the member name produced by ToString, not as its number.
    /// Renaming a member therefore makes already queued records of that type read back as None,
    /// while adding or reordering members does not change stored data. Inside this class, this
    /// nested enum hides UnityEngine.LogType.
    /// </summary>
    public enum LogType {
        /// <summary>
        /// _ReadLogType returns this when the stored name matches no readable type, and
        /// _ReadLogData then returns null.
        /// </summary>
        None = 0,
        BribevelLogin,
        RecordPlay,
        RecordGold,
        RecordCharacter,
        ChangeNickname,
        RecordGrade,
        RecordFaceBookFirstLogin,
        RecordFaceBookFeedShare,
        SyncPlayer,
        CheckAlive,
        OnlineLogin,
        GameUserInfo,
        AccountMapping,
        CurrentCharacter,
        RecordAttendance,
        Continue,
        BannerReward,
    }

    /// <summary>
    /// Base of every record. EnqueueLogData switches on vLogType and casts to the subclass it
    /// names, so vLogType must match the concrete class; each subclass constructor sets it that
    /// way.
    /// </summary>
    public class LogData {
        public LogType vLogType;
    }

    /// <summary>
    /// Has no fields, and CheckAlive is handled neither by EnqueueLogData nor by _ReadLogType, so
    /// this record does not pass through the queue.
    /// </summary>
    public class CheckAliveData : LogData {
        public CheckAliveData() {
            vLogType = LogType.CheckAlive;
        }
    }

    /// <summary>
    /// Goes in through EnqueueBribevelLogin, which takes the two strings directly; EnqueueLogData
    /// has no BribevelLogin case.
    /// </summary>
    public class BribevelLoginData : LogData {
        public string vBribevelLoginId;
        public string vTag;

        public BribevelLoginData() {
            vLogType = LogType.BribevelLogin;
        }
    }

    /// <summary>
    /// _WriteRecordPlayData and _ReadRecordPlayData persist and restore every field here.
    /// vPlayEndType is stored as its integer value, so that enum's numbers must stay stable for
    /// records already queued.
    /// </summary>
    public class RecordPlayData : LogData {
        public DateTime vLogTime;
        public DateTime vStartTime;
        public int vPlayCharacterCode;
        public int vRecordHeight;
        public int vBestHeight;
        public int vSkillACount;
        public int vSkillBCount;
        public int vTotalRanking;
        public int vRewardGold;
        public int vFinalGold;
        public GameNetworkProtocol.PlayEndType vPlayEndType;
        public string vTag;

        public RecordPlayData() {
            vLogType = LogType.RecordPlay;
        }
    }

    /// <summary>
    /// vGoldChangeType is stored as an int, so the numeric values of GoldChangeType must stay
    /// stable across queued records.
    /// </summary>
    public class RecordGoldData : LogData {
        public DateTime vLogTime;
        public int vChangeGold;
        public GameNetworkProtocol.GoldChangeType vGoldChangeType;
        public string vTag;

        public RecordGoldData() {
            vLogType = LogType.RecordGold;
        }
    }

    /// <summary>
    /// Neither EnqueueLogData nor _ReadLogType has a RecordCharacter branch, so enqueuing this
    /// record stores nothing.
    /// </summary>
    public class RecordCharacterData : LogData {
        public DateTime vLogTime;
        public int vChangeCharacter;
        public GameNetworkProtocol.CharacterChangeType vCharacterChangeType;
        public int vChangeGold;
        public int vFinalGold;
        public int vChangeCharacterSpecNo;
        public GameNetworkProtocol.CharacterUnlockType vCharacterUnlockType;
        public string vReceipt;
        public string vTag;

        public RecordCharacterData() {
            vLogType = LogType.RecordCharacter;
        }
    }

    /// <summary>
    /// Stored under the Nickname, LogTime and Tag keys of its slot.
    /// </summary>
    public class ChangeNicknameData : LogData {
        public string vNickname;
        public DateTime vLogTime;
        public string vTag;

        public ChangeNicknameData() {
            vLogType = LogType.ChangeNickname;
        }
    }

    /// <summary>
    /// Has no vTag; its slot holds only Grade, RewardGold and LogTime besides the type.
    /// </summary>
    public class GradeData : LogData {
        public int vGrade;
        public int vRewardGold;
        public DateTime vLogTime;
        public GradeData() {
            vLogType = LogType.RecordGrade;
        }
    }

    /// <summary>
    /// Uses the RecordFaceBookFirstLogin type name, so only ChangeGold, LogTime and Tag are written
    /// for it.
    /// </summary>
    public class FaceBookLoginData : LogData {
        public int vChangeGold;
        public DateTime vLogTime;
        public string vTag;
        public FaceBookLoginData() {
            vLogType = LogType.RecordFaceBookFirstLogin;
        }
    }

    /// <summary>
    /// vFeedShareCount is persisted under the key ShareCount, not under a key named after the
    /// field.
    /// </summary>
    public class FaceBookFeedShareData : LogData {
        public int vChangeGold;
        public int vFeedShareCount;
        public DateTime vFeedShareTime;
        public DateTime vLogTime;
        public string vTag;
        public FaceBookFeedShareData() {
            vLogType = LogType.RecordFaceBookFeedShare;
        }
    }

    /// <summary>
    /// _ReadSyncPlayerData can restore this record from a slot, but EnqueueLogData has no
    /// SyncPlayer case that would store one.
    /// </summary>
    public class SyncPlayerData : LogData {
        public int vCurrentGold;
        public int vPlayCount;
        public int vGrade;
        public int vBestHeight;
        public int vFirstSkillCount;
        public int vSecondSkillCount;
        public int vFaceBookLogin;
        public int vFaceBookFeedCount;
        public DateTime vFaceBookFeedTime;
        public DateTime vLogTime;

        public SyncPlayerData() {
            vLogType = LogType.SyncPlayer;
        }
    }

    /// <summary>
    /// EnqueueLogData and _ReadLogType have no OnlineLogin branch, so this record is not queued.
    /// </summary>
    public class OnlineLoginData : LogData {
        public string vBribevelLoginId;
        public int vAccountType;
        public string vTag;

        public OnlineLoginData() {
            vLogType = LogType.OnlineLogin;
        }
    }

    /// <summary>
    /// Carries no fields, and GameUserInfo has no enqueue or read branch.
    /// </summary>
    public class GameUserInfoData : LogData {
        public GameUserInfoData() {
            vLogType = LogType.GameUserInfo;
        }
    }

    /// <summary>
    /// AccountMapping has no branch in EnqueueLogData or _ReadLogType, so none of these fields are
    /// persisted by this class.
    /// </summary>
    public class AccountMappingData : LogData {
        public string vNickname;
        public int vGold;
        public int vGrade;
        public int vCharSelection;
        public long vCharState;
        public int vPlayCount;
        public int vBestHeight;
        public int vFirstSkillCount;
        public int vSecondSkillCount;
        public int vAppVersion;
        public int vAttendanceNo;
        public int vDayCount;
        public int vBannerClick;
        public int vFaceBookLogin;
        public DateTime vFaceBookFeed;
        public int vFaceBookFeedCount;
        public string vStartDay;
        public string vTag;

        public AccountMappingData() {
            vLogType = LogType.AccountMapping;
        }
    }

    /// <summary>
    /// CurrentCharacter has no enqueue or read branch here.
    /// </summary>
    public class CurrentCharacterData : LogData {
        public int vCharSelection;

        public CurrentCharacterData() {
            vLogType = LogType.CurrentCharacter;
        }
    }

    /// <summary>
    /// Persisted under Attendance-prefixed keys so that they do not share names with the RewardGold
    /// key of other types.
    /// </summary>
    public class RecordAttendanceData : LogData {
        public int vNumber;
        public int vDayCount;
        public int vRewardGold;
        public DateTime vLogTime;

        public RecordAttendanceData() {
            vLogType = LogType.RecordAttendance;
        }
    }
    /// <summary>
    /// Continue has no branch in EnqueueLogData or _ReadLogType, so this record is not queued.
    /// </summary>
    public class ContinueData : LogData {
        public string vReceipt;
        public string vProductName;
        public DateTime vLogTime;
        public int vHeight;
        public ContinueData() {
            vLogType = LogType.Continue;
        }
    }

    /// <summary>
    /// Unlike its siblings it has no Data suffix; its reward is stored under the BannerRewardGold
    /// key.
    /// </summary>
    public class BannerReward : LogData {
        public int vRewardGold;
        public DateTime vLogTime;
        public BannerReward() {
            vLogType = LogType.BannerReward;
        }
    }


    /// <summary>
    /// Ring size. Enqueue keeps one slot free so that head == tail always means empty, so at most
    /// 999 records are held. Indices stay in 0..999, which the three-digit padding in _GetLogPrefix
    /// covers.
    /// </summary>
    private const int cMaxLogCount = 1000;

    /// <summary>
    /// PlayerPrefs key of the head index: the slot of the oldest record not yet dequeued.
    /// </summary>
    private static readonly string cLogHeadIdxPrefKey = "LogHeadIdx";
    /// <summary>
    /// PlayerPrefs key of the tail index: the slot the next enqueue will write.
    /// </summary>
    private static readonly string cLogTailIdxPrefKey = "LogTailIdx";
    /// <summary>
    /// First part of every per-slot key, e.g. Log042_Tag.
    /// </summary>
    private static readonly string cLogDataPrefixPrefKey = "Log";
    /// <summary>
    /// Suffix of the key holding a slot's type name, e.g. Log042_Type.
    /// </summary>
    private static readonly string cLogTypePrefKey = "Type";

    /// <summary>
    /// In the code shown here it is only checked for null in Awake; a missing reference is logged
    /// but loading continues.
    /// </summary>
    public GameManager vManager;
    /// <summary>
    /// In-memory copy of the persisted head index; _UpdateEnqueueIdx and _UpdateDequeueIdx change
    /// both this copy and the stored value together.
    /// </summary>
    private int mLogHeadIdx;
    private int mLogTailIdx;

    /// <summary>
    /// Not persisted: Awake derives it from the indices, and the two index updaters keep it in step
    /// afterward.
    /// </summary>
    public int aLogDataCount { get; private set; }
    public bool aIsEmpty { get { return mLogHeadIdx == mLogTailIdx; } }

    void Awake() {
        if (vManager == null) {
            Debug.LogError("vManager is empty - " + this);
        }

        // Missing keys read as 0, so a first run starts with an empty queue at slot 0.
        mLogHeadIdx = PlayerPrefs.GetInt(cLogHeadIdxPrefKey, 0);
        mLogTailIdx = PlayerPrefs.GetInt(cLogTailIdxPrefKey, 0);

        // Without wrap-around the count is the plain difference, e.g. head 10 and tail 25 give 15.
        if (mLogHeadIdx <= mLogTailIdx) {
            aLogDataCount = mLogTailIdx - mLogHeadIdx;
        } else {
            // After wrap-around the tail is numerically behind the head, e.g. head 998 and tail 3
            // give 1000 - 998 + 3 = 5 (slots 998, 999, 0, 1, 2).
            aLogDataCount = cMaxLogCount - mLogHeadIdx + mLogTailIdx;
        }

        _LogQueueState();
    }

    /// <summary>
    /// Reads the head record without moving any index, so repeated calls rebuild the same record
    /// from PlayerPrefs. Returns null when the queue is empty, when the type is unreadable, or when
    /// parsing throws.
    /// </summary>
    public LogData PeekLogData() {
        if (mLogHeadIdx == mLogTailIdx) {
            return null;
        }

        try {
            LogData lLogData = _ReadLogData(mLogHeadIdx);
            return lLogData;
        } catch (Exception e) {
            Debug.LogError(e);
        }

        return null;
    }

    /// <summary>
    /// pLogData must not be null, and its vLogType must match its class: reading the field and
    /// casting happen outside any try, so a mismatch throws InvalidCastException to the caller.
    /// Types without a case fall through and store nothing.
    /// </summary>
    public void EnqueueLogData(LogData pLogData) {
        switch (pLogData.vLogType) {
            case LogType.ChangeNickname:
                _EnqueChangeNickname((ChangeNicknameData) pLogData);
                break;
            case LogType.RecordFaceBookFeedShare:
                _EnqueueRecordFaceBookFeedShare((FaceBookFeedShareData) pLogData);
                break;
            case LogType.RecordFaceBookFirstLogin:
                _EnqueueRecordFaceBookFirstLogin((FaceBookLoginData) pLogData);
                break;
            case LogType.RecordGrade:
                _EnqueueGrade((GradeData) pLogData);
                break;
            case LogType.RecordPlay:
                _EnqueueRecordPlay((RecordPlayData) pLogData);
                break;
            case LogType.RecordGold:
                _EnqueueRecordGold((RecordGoldData) pLogData);
                break;
            case LogType.RecordAttendance:
                _EnqueueAttendanceData((RecordAttendanceData) pLogData);
                break;
            case LogType.BannerReward:
                _EnqueueBannerRewardData((BannerReward) pLogData);
                break;
        }
    }

    /// <summary>
    /// Takes the login id and tag directly instead of a LogData object.
    /// </summary>
    public void EnqueueBribevelLogin(string pBribevelLoginId, string pTag) {
        try {
            // The slot is claimed and the tail persisted before the fields are written, so if a
            // write throws, the slot still counts as queued and holds whatever keys it had before.
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            _WriteBribevelLoginData(lLogPrefix, pBribevelLoginId, pTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Follows the same pattern as every private enqueue helper below: claim the tail slot, build
    /// its key prefix, then write the type name and fields. Any exception is logged and not
    /// rethrown.
    /// </summary>
    private void _EnqueChangeNickname(ChangeNicknameData pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // LogTime is stored as text, and the Tag string is written as given.
            _WriteChangeNickname(lLogPrefix, pLogData.vNickname, pLogData.vLogTime, pLogData.vTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueRecordFaceBookFeedShare(FaceBookFeedShareData pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // The first DateTime is the share time and the second is the log time, matching the
            // parameter order of _WriteFaceBookFeedShare.
            _WriteFaceBookFeedShare(lLogPrefix, pLogData.vChangeGold, pLogData.vFeedShareCount, pLogData.vFeedShareTime, pLogData.vLogTime, pLogData.vTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueRecordFaceBookFirstLogin(FaceBookLoginData pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            _WriteFaceBookFirstLogin(lLogPrefix, pLogData.vChangeGold, pLogData.vLogTime, pLogData.vTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueGrade(GradeData pGradeData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // Only grade, reward and time are passed, because GradeData has no tag.
            _WriteGrade(lLogPrefix, pGradeData.vGrade, pGradeData.vRewardGold, pGradeData.vLogTime);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueRecordPlay(RecordPlayData pRecordPlayData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // Arguments follow the parameter order of _WriteRecordPlayData one for one; swapping
            // two int arguments here would still compile but would store the values under the
            // wrong keys.
            _WriteRecordPlayData(lLogPrefix, pRecordPlayData.vLogTime, pRecordPlayData.vStartTime, pRecordPlayData.vPlayCharacterCode, pRecordPlayData.vRecordHeight, pRecordPlayData.vBestHeight, pRecordPlayData.vSkillACount, pRecordPlayData.vSkillBCount, pRecordPlayData.vTotalRanking, pRecordPlayData.vRewardGold, pRecordPlayData.vFinalGold, pRecordPlayData.vPlayEndType, pRecordPlayData.vTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueRecordGold(RecordGoldData pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // The change amount comes before the change type, matching _WriteRecordGoldData.
            _WriteRecordGoldData(lLogPrefix, pLogData.vLogTime, pLogData.vChangeGold, pLogData.vGoldChangeType, pLogData.vTag);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueAttendanceData(RecordAttendanceData pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // vNumber and vDayCount are passed in that order to match pNumber and pDayCount.
            _WriteAttendanceData(lLogPrefix, pLogData.vLogTime, pLogData.vNumber, pLogData.vDayCount, pLogData.vRewardGold);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }

    private void _EnqueueBannerRewardData(BannerReward pLogData) {
        try {
            int lLogIdx = _UpdateEnqueueIdx();
            string lLogPrefix = _GetLogPrefix(lLogIdx);

            // Only time and reward gold are stored for a banner reward.
            _WriteBannerRewardData(lLogPrefix, pLogData.vLogTime, pLogData.vRewardGold);
        } catch (Exception e) {
            Debug.LogError(e);
        }
    }


    /// <summary>
    /// The head moves before the slot is read, so the record is removed even when reading it throws
    /// or yields an unknown type and null is returned. PeekLogData reads the same slot without
    /// removing it.
    /// </summary>
    public LogData DequeueLogData() {
        if (mLogHeadIdx == mLogTailIdx) {
            return null;
        }

        try {
            // _UpdateDequeueIdx returns the old head, whose keys are still in PlayerPrefs because
            // dequeuing never deletes keys, so the slot can be read after the indices have moved.
            LogData lLogData = _ReadLogData(_UpdateDequeueIdx());
            return lLogData;
        } catch (Exception e) {
            Debug.LogError(e);
        }

        return null;
    }

    /// <summary>
    /// Pads the index to three digits, e.g. 7 gives Log007_ and 123 gives Log123_, so each of the
    /// 1000 slots has a distinct prefix.
    /// </summary>
    private string _GetLogPrefix(int pLogIdx) {
        string lLogPrefix = cLogDataPrefixPrefKey + pLogIdx.ToString("D3") + "_";
        return lLogPrefix;
    }

    /// <summary>
    /// Stores the enum name, e.g. RecordGold, under prefix + Type; _ReadLogType matches on that
    /// text.
    /// </summary>
    private void _WriteLogType(string pLogPrefix, LogType pLogType) {
        PlayerPrefs.SetString(pLogPrefix + cLogTypePrefKey, pLogType.ToString());
    }

    /// <summary>
    /// Recognizes only the names of the types that _ReadLogData can rebuild. A missing key reads as
    /// the empty string, which matches nothing and yields None after an error log.
    /// </summary>
    private LogType _ReadLogType(string pLogPrefix) {
        string lLogTypeString = PlayerPrefs.GetString(pLogPrefix + cLogTypePrefKey);

        // A Compare result of 0 means the stored text equals the enum name.
        if (string.Compare(lLogTypeString, LogType.BribevelLogin.ToString()) == 0) {
            return LogType.BribevelLogin;
        }

        if (string.Compare(lLogTypeString, LogType.RecordPlay.ToString()) == 0) {
            return LogType.RecordPlay;
        }

        if (string.Compare(lLogTypeString, LogType.RecordGold.ToString()) == 0) {
            return LogType.RecordGold;
        }

        if (string.Compare(lLogTypeString, LogType.ChangeNickname.ToString()) == 0) {
            return LogType.ChangeNickname;
        }

        if (string.Compare(lLogTypeString, LogType.RecordGrade.ToString()) == 0) {
            return LogType.RecordGrade;
        }

        if (string.Compare(lLogTypeString, LogType.RecordFaceBookFirstLogin.ToString()) == 0) {
            return LogType.RecordFaceBookFirstLogin;
        }

        if (string.Compare(lLogTypeString, LogType.RecordFaceBookFeedShare.ToString()) == 0) {
            return LogType.RecordFaceBookFeedShare;
        }

        if (string.Compare(lLogTypeString, LogType.SyncPlayer.ToString()) == 0) {
            return LogType.SyncPlayer;
        }

        if (string.Compare(lLogTypeString, LogType.RecordAttendance.ToString()) == 0) {
            return LogType.RecordAttendance;
        }

        if (string.Compare(lLogTypeString, LogType.BannerReward.ToString()) == 0) {
            return LogType.BannerReward;
        }

        Debug.LogError("can't parse log type in " + pLogPrefix);
        return LogType.None;
    }

    private void _LogQueueState() {
    }

    /// <summary>
    /// Returns the slot to write and advances the tail. For example, with head 0 and tail 4, it
    /// returns 4, sets the tail to 5 and the count to 5.
    /// </summary>
    private int _UpdateEnqueueIdx() {
        int lEnqueueIdx = mLogTailIdx;

        // The modulo wraps the tail, e.g. 999 + 1 becomes 0.
        mLogTailIdx = mLogTailIdx = (mLogTailIdx + 1) % cMaxLogCount;
        aLogDataCount += 1;
        PlayerPrefs.SetInt(cLogTailIdxPrefKey, mLogTailIdx);

        // Catching the head means the ring is full, so the oldest record is dropped. For example,
        // with head 5 and tail 4, it returns slot 4, the tail becomes 5, the head moves to 6 and
        // the count stays at 999; slot 5 is overwritten by the next enqueue.
        if (mLogHeadIdx == mLogTailIdx) {
            mLogHeadIdx = mLogHeadIdx = (mLogHeadIdx + 1) % cMaxLogCount;
            aLogDataCount -= 1;
            PlayerPrefs.SetInt(cLogHeadIdxPrefKey, mLogHeadIdx);
        }

        _LogQueueState();

        return lEnqueueIdx;
    }

    /// <summary>
    /// Callers must check that the queue is not empty first, because the count is decremented
    /// without a check. It returns the old head as the slot to read.
    /// </summary>
    private int _UpdateDequeueIdx() {
        int lDequeueIdx = mLogHeadIdx;

        mLogHeadIdx = mLogHeadIdx = (mLogHeadIdx + 1) % cMaxLogCount;
        aLogDataCount -= 1;

        // An emptied queue is reset to slot 0 and both indices are persisted. For example, head 4
        // and tail 5 return 4, then both become 0.
        if (mLogHeadIdx == mLogTailIdx) {
            mLogHeadIdx = 0;
            mLogTailIdx = 0;

            PlayerPrefs.SetInt(cLogHeadIdxPrefKey, mLogHeadIdx);
            PlayerPrefs.SetInt(cLogTailIdxPrefKey, mLogTailIdx);
        } else {
            PlayerPrefs.SetInt(cLogHeadIdxPrefKey, mLogHeadIdx);
        }

        _LogQueueState();

        return lDequeueIdx;
    }

    /// <summary>
    /// Chooses the reader from the stored type name, so the record's class always follows what was
    /// written to the slot, not what the caller expects.
    /// </summary>
    private LogData _ReadLogData(int pLogIdx) {
        string lLogPrefix = _GetLogPrefix(pLogIdx);

        switch (_ReadLogType(lLogPrefix)) {
            case LogType.BribevelLogin:
                return _ReadBribevelLoginData(lLogPrefix);

            case LogType.RecordPlay:
                return _ReadRecordPlayData(lLogPrefix);

            case LogType.RecordGold:
                return _ReadRecordGoldData(lLogPrefix);

            case LogType.ChangeNickname:
                return _ReadChangeNicknameData(lLogPrefix);

            case LogType.RecordGrade:
                return _ReadGradeData(lLogPrefix);

            case LogType.RecordFaceBookFirstLogin:
                return _ReadFaceBookFirstLoginData(lLogPrefix);

            case LogType.RecordFaceBookFeedShare:
                return _ReadFaceBookFeedShareData(lLogPrefix);

            case LogType.SyncPlayer:
                return _ReadSyncPlayerData(lLogPrefix);

            case LogType.RecordAttendance:
                return _ReadAttendanceData(lLogPrefix);

            case LogType.BannerReward:
                return _ReadBannerRewardData(lLogPrefix);
        }

        // Reached for None and for any type without a case above, so the caller gets null.
        return null;
    }

    /// <summary>
    /// Writes the same two keys that _ReadBribevelLoginData reads.
    /// </summary>
    private void _WriteBribevelLoginData(string pLogPrefix, string pBribevelLoginId, string pTag) {
        _WriteLogType(pLogPrefix, LogType.BribevelLogin);

        PlayerPrefs.SetString(pLogPrefix + "BribevelLoginId", pBribevelLoginId);
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    private BribevelLoginData _ReadBribevelLoginData(string pLogPrefix) {
        BribevelLoginData lLogData = new BribevelLoginData();

        lLogData.vBribevelLoginId = PlayerPrefs.GetString(pLogPrefix + "BribevelLoginId");
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");

        return lLogData;
    }

    /// <summary>
    /// DateTime.ToString uses the current culture's general format, which has no fractional
    /// seconds; DateTime.Parse in the readers accepts that text back only under a compatible
    /// culture.
    /// </summary>
    private void _WriteGrade(string pLogPrefix, int pGrade, int pRewardGold, DateTime pLogTime) {
        _WriteLogType(pLogPrefix, LogType.RecordGrade);
        PlayerPrefs.SetInt(pLogPrefix + "Grade", pGrade);
        PlayerPrefs.SetInt(pLogPrefix + "RewardGold", pRewardGold);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
    }

    /// <summary>
    /// DateTime.Parse throws FormatException if the stored LogTime text cannot be parsed;
    /// PeekLogData and DequeueLogData catch it and return null.
    /// </summary>
    private GradeData _ReadGradeData(string pLogPrefix) {
        Debug.Log("_ReadGradeData() pLogPrefix=" + pLogPrefix + " <== late sending");
        GradeData gradeData = new GradeData();
        gradeData.vGrade = PlayerPrefs.GetInt(pLogPrefix + "Grade");
        gradeData.vRewardGold = PlayerPrefs.GetInt(pLogPrefix + "RewardGold");
        gradeData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        return gradeData;
    }

    /// <summary>
    /// Reads the keys written by _WriteFaceBookFeedShare, including ShareCount for the feed share
    /// count.
    /// </summary>
    private FaceBookFeedShareData _ReadFaceBookFeedShareData(string pLogPrefix) {
        Debug.Log("_ReadFaceBookFeedShareData() pLogPrefix=" + pLogPrefix + " <== late sending");
        FaceBookFeedShareData lLogData = new FaceBookFeedShareData();
        lLogData.vChangeGold = PlayerPrefs.GetInt(pLogPrefix + "ChangeGold");
        lLogData.vFeedShareCount = PlayerPrefs.GetInt(pLogPrefix + "ShareCount");
        lLogData.vFeedShareTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "FeedShareTime"));
        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");
        return lLogData;
    }

    /// <summary>
    /// ChangeGold, LogTime and Tag are key names shared with other types. A reused slot overwrites
    /// only the keys its new type writes, and keys left by an older record stay but are never read
    /// for this type.
    /// </summary>
    private void _WriteFaceBookFeedShare(string pLogPrefix, int pChangeGold, int pShareCount, DateTime pFeedShareTimeStamp, DateTime pLogTime, string pTag) {
        _WriteLogType(pLogPrefix, LogType.RecordFaceBookFeedShare);
        PlayerPrefs.SetInt(pLogPrefix + "ChangeGold", pChangeGold);
        PlayerPrefs.SetInt(pLogPrefix + "ShareCount", pShareCount);
        PlayerPrefs.SetString(pLogPrefix + "FeedShareTime", pFeedShareTimeStamp.ToString());
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    /// <summary>
    /// Writes only ChangeGold, LogTime and Tag, the keys that _ReadFaceBookFirstLoginData reads.
    /// </summary>
    private void _WriteFaceBookFirstLogin(string pLogPrefix, int pChangeGold, DateTime pLogTime, string pTag) {
        _WriteLogType(pLogPrefix, LogType.RecordFaceBookFirstLogin);
        PlayerPrefs.SetInt(pLogPrefix + "ChangeGold", pChangeGold);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    /// <summary>
    /// Restores the first-login record from its ChangeGold, LogTime and Tag keys.
    /// </summary>
    private FaceBookLoginData _ReadFaceBookFirstLoginData(string pLogPrefix) {
        Debug.Log("_ReadFaceBookFirstLoginData() pLogPrefix=" + pLogPrefix + " <== late sending");
        FaceBookLoginData lLogData = new FaceBookLoginData();
        lLogData.vChangeGold = PlayerPrefs.GetInt(pLogPrefix + "ChangeGold");
        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");
        return lLogData;
    }

    /// <summary>
    /// Writes the Nickname, LogTime and Tag keys that _ReadChangeNicknameData reads back.
    /// </summary>
    private void _WriteChangeNickname(string pLogPrefix, string pNickname, DateTime pLogTime, string pTag) {
        _WriteLogType(pLogPrefix, LogType.ChangeNickname);
        PlayerPrefs.SetString(pLogPrefix + "Nickname", pNickname);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    /// <summary>
    /// Rebuilds the nickname change record; the stored time passes through DateTime.Parse.
    /// </summary>
    private ChangeNicknameData _ReadChangeNicknameData(string pLogPrefix) {
        Debug.Log("_ReadChangeNicknameData() pLogPrefix=" + pLogPrefix + " <== late sending");
        ChangeNicknameData lLogData = new ChangeNicknameData();
        lLogData.vNickname = PlayerPrefs.GetString(pLogPrefix + "Nickname");
        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");
        return lLogData;
    }

    /// <summary>
    /// Each key written here must match one read in _ReadRecordPlayData; a key renamed in only one
    /// of the two would read back as 0 or an empty string.
    /// </summary>
    private void _WriteRecordPlayData(string pLogPrefix, DateTime pLogTime, DateTime pStartTime, int pPlayCharacterCode, int pRecordHeight, int pBestHeight, int pSkillACount, int pSkillBCount, int pTotalRanking, int pRewardGold, int pFinalGold, GameNetworkProtocol.PlayEndType pPlayEndType, string pTag) {
        Debug.Log("_WriteRecordPlayData() pLogPrefix=" + pLogPrefix + " <== late sending");
        _WriteLogType(pLogPrefix, LogType.RecordPlay);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetString(pLogPrefix + "StartTime", pStartTime.ToString());
        PlayerPrefs.SetInt(pLogPrefix + "PlayCharacterCode", pPlayCharacterCode);
        PlayerPrefs.SetInt(pLogPrefix + "RecordHeight", pRecordHeight);
        PlayerPrefs.SetInt(pLogPrefix + "BestHeight", pBestHeight);
        PlayerPrefs.SetInt(pLogPrefix + "SkillACount", pSkillACount);
        PlayerPrefs.SetInt(pLogPrefix + "SkillBCount", pSkillBCount);
        PlayerPrefs.SetInt(pLogPrefix + "TotalRanking", pTotalRanking);
        PlayerPrefs.SetInt(pLogPrefix + "RewardGold", pRewardGold);
        PlayerPrefs.SetInt(pLogPrefix + "FinalGold", pFinalGold);
        // The enum goes in as its integer value and is cast back when read.
        PlayerPrefs.SetInt(pLogPrefix + "PlayEndType", (int) pPlayEndType);
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    /// <summary>
    /// Rebuilds the play record from the keys written by _WriteRecordPlayData.
    /// </summary>
    private RecordPlayData _ReadRecordPlayData(string pLogPrefix) {
        RecordPlayData lLogData = new RecordPlayData();

        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vStartTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "StartTime"));
        lLogData.vPlayCharacterCode = PlayerPrefs.GetInt(pLogPrefix + "PlayCharacterCode");
        lLogData.vRecordHeight = PlayerPrefs.GetInt(pLogPrefix + "RecordHeight");
        lLogData.vBestHeight = PlayerPrefs.GetInt(pLogPrefix + "BestHeight");
        lLogData.vSkillACount = PlayerPrefs.GetInt(pLogPrefix + "SkillACount");
        lLogData.vSkillBCount = PlayerPrefs.GetInt(pLogPrefix + "SkillBCount");
        lLogData.vTotalRanking = PlayerPrefs.GetInt(pLogPrefix + "TotalRanking");
        lLogData.vRewardGold = PlayerPrefs.GetInt(pLogPrefix + "RewardGold");
        lLogData.vFinalGold = PlayerPrefs.GetInt(pLogPrefix + "FinalGold");
        // The cast accepts any stored int, including values that name no PlayEndType member, and a
        // missing key reads as 0.
        lLogData.vPlayEndType = (GameNetworkProtocol.PlayEndType) PlayerPrefs.GetInt(pLogPrefix + "PlayEndType");
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");

        return lLogData;
    }

    /// <summary>
    /// Writes LogTime, ChangeGold, GoldChangeType and Tag.
    /// </summary>
    private void _WriteRecordGoldData(string pLogPrefix, DateTime pLogTime, int pChangeGold, GameNetworkProtocol.GoldChangeType pGoldChangeType, string pTag) {
        _WriteLogType(pLogPrefix, LogType.RecordGold);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetInt(pLogPrefix + "ChangeGold", pChangeGold);
        PlayerPrefs.SetInt(pLogPrefix + "GoldChangeType", (int) pGoldChangeType);
        PlayerPrefs.SetString(pLogPrefix + "Tag", pTag);
    }

    /// <summary>
    /// Reads the gold change record back; GoldChangeType is cast from its stored int.
    /// </summary>
    private RecordGoldData _ReadRecordGoldData(string pLogPrefix) {
        RecordGoldData lLogData = new RecordGoldData();

        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vChangeGold = PlayerPrefs.GetInt(pLogPrefix + "ChangeGold");
        lLogData.vGoldChangeType = (GameNetworkProtocol.GoldChangeType) PlayerPrefs.GetInt(pLogPrefix + "GoldChangeType");
        lLogData.vTag = PlayerPrefs.GetString(pLogPrefix + "Tag");

        return lLogData;
    }

    /// <summary>
    /// Writes the keys that _ReadSyncPlayerData reads, with both times stored as culture-formatted
    /// text.
    /// </summary>
    private void _WriteSyncPlayerData(string pLogPrefix, DateTime pLogTime, int pCurrentGold, int pPlayCount, int pGrade, int pBestHeight, int pFirstSkillCount, int pSecondSkillCount, int pFaceBookLogin, int pFaceBookFeedCount, DateTime pFaceBookFeedTime) {
        _WriteLogType(pLogPrefix, LogType.SyncPlayer);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetInt(pLogPrefix + "CurrentGold", pCurrentGold);
        PlayerPrefs.SetInt(pLogPrefix + "PlayCount", pPlayCount);
        PlayerPrefs.SetInt(pLogPrefix + "Grade", pGrade);
        PlayerPrefs.SetInt(pLogPrefix + "BestHeight", pBestHeight);
        PlayerPrefs.SetInt(pLogPrefix + "FirstSkillCount", pFirstSkillCount);
        PlayerPrefs.SetInt(pLogPrefix + "SecondSkillCount", pSecondSkillCount);
        PlayerPrefs.SetInt(pLogPrefix + "FaceBookLogin", pFaceBookLogin);
        PlayerPrefs.SetInt(pLogPrefix + "FaceBookFeedCount", pFaceBookFeedCount);
        PlayerPrefs.SetString(pLogPrefix + "FaceBookFeedTime", pFaceBookFeedTime.ToString());
    }

    /// <summary>
    /// Rebuilds the sync record. Both DateTime fields go through DateTime.Parse, so either one can
    /// throw on unreadable text.
    /// </summary>
    private SyncPlayerData _ReadSyncPlayerData(string pLogPrefix) {
        SyncPlayerData lLogData = new SyncPlayerData();
        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vCurrentGold = PlayerPrefs.GetInt(pLogPrefix + "CurrentGold");
        lLogData.vPlayCount = PlayerPrefs.GetInt(pLogPrefix + "PlayCount");
        lLogData.vGrade = PlayerPrefs.GetInt(pLogPrefix + "Grade");
        lLogData.vBestHeight = PlayerPrefs.GetInt(pLogPrefix + "BestHeight");
        lLogData.vFirstSkillCount = PlayerPrefs.GetInt(pLogPrefix + "FirstSkillCount");
        lLogData.vSecondSkillCount = PlayerPrefs.GetInt(pLogPrefix + "SecondSkillCount");
        lLogData.vFaceBookLogin = PlayerPrefs.GetInt(pLogPrefix + "FaceBookLogin");
        lLogData.vFaceBookFeedCount = PlayerPrefs.GetInt(pLogPrefix + "FaceBookFeedCount");
        lLogData.vFaceBookFeedTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "FaceBookFeedTime"));
        return lLogData;
    }

    /// <summary>
    /// The key AttendaneNumber is spelled the same way in _ReadAttendanceData; both must change
    /// together or older slots will read 0.
    /// </summary>
    private void _WriteAttendanceData(string pLogPrefix, DateTime pLogTime, int pNumber, int pDayCount, int pRewardGold) {
        _WriteLogType(pLogPrefix, LogType.RecordAttendance);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetInt(pLogPrefix + "AttendaneNumber", pNumber);
        PlayerPrefs.SetInt(pLogPrefix + "AttendanceDayCount", pDayCount);
        PlayerPrefs.SetInt(pLogPrefix + "AttendanceRewardGold", pRewardGold);
    }

    /// <summary>
    /// Reads the attendance keys written by _WriteAttendanceData.
    /// </summary>
    private RecordAttendanceData _ReadAttendanceData(string pLogPrefix) {
        RecordAttendanceData lLogData = new RecordAttendanceData();

        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vNumber = PlayerPrefs.GetInt(pLogPrefix + "AttendaneNumber");
        lLogData.vDayCount = PlayerPrefs.GetInt(pLogPrefix + "AttendanceDayCount");
        lLogData.vRewardGold = PlayerPrefs.GetInt(pLogPrefix + "AttendanceRewardGold");

        return lLogData;
    }

    /// <summary>
    /// Writes only LogTime and BannerRewardGold besides the type name.
    /// </summary>
    private void _WriteBannerRewardData(string pLogPrefix, DateTime pLogTime, int pRewardGold) {
        _WriteLogType(pLogPrefix, LogType.BannerReward);
        PlayerPrefs.SetString(pLogPrefix + "LogTime", pLogTime.ToString());
        PlayerPrefs.SetInt(pLogPrefix + "BannerRewardGold", pRewardGold);
    }

    /// <summary>
    /// Rebuilds the banner reward record from LogTime and BannerRewardGold.
    /// </summary>
    private BannerReward _ReadBannerRewardData(string pLogPrefix) {
        BannerReward lLogData = new BannerReward();

        lLogData.vLogTime = DateTime.Parse(PlayerPrefs.GetString(pLogPrefix + "LogTime"));
        lLogData.vRewardGold = PlayerPrefs.GetInt(pLogPrefix + "BannerRewardGold");

        return lLogData;
    }


}
