/*
 * Shows the lobby ranking list and the grade reward panels. When enabled, it recomputes the
 * player's ranking, then fills the rank panels in the pre-update order, with the player still in
 * the old slot. The previous and current grade and table index are kept in properties so the list
 * can be animated between them. RefreshPlayerPanel and RefreshRanking are then called to show the
 * new state. RefreshRanking copies current into previous, which clears aIsRankingUpdated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankInfo : MonoBehaviour
{
    #region Fields
    public LobbyManager lobbyManager;
    public Text vRankingLabel;
    #endregion

    #region Properties
    /// <summary>
    /// Zero-based slot the player is shown in before the change; set from the last ranking minus
    /// one, or forced to a list end when the grade changed.
    /// </summary>
    public int aPreGrade { get; private set; }
    public int aPreTableIdx { get; private set; }
    public int aCurrentGrade { get; private set; }
    public int aCurrentTableIdx { get; private set; }
    public int rankCount { get; private set; }

    /// <summary>
    /// True while the list still shows the old position; RefreshRanking makes it false by copying
    /// current values into previous ones.
    /// </summary>
    public bool aIsRankingUpdated
    {
        get { return aPreGrade != aCurrentGrade || aPreTableIdx != aCurrentTableIdx; }
    }
    #endregion

    #region Methods
    void Awake()
    {
        // Missing references are only logged; OnEnable would still dereference lobbyManager.
        if (lobbyManager == null)
            Debug.LogError("lobbyManager is empty - " + this);
        if (vRankingLabel == null)
            Debug.LogError("vRankingLabel is empty - " + this);

        rankCount = GameConfig.@get.aGameRankingDataCount;
    }

    void OnEnable()
    {
        // Must run first so the ranking is recomputed and saved before the reward panels are
        // filled.
        UpdatePanelList();
        UpdateRankRewardPanelList(lobbyManager.rankRewardPanelList);
    }

    public void UpdatePanelList()
    {
        lobbyManager.lobbyControl.vBestHeightLabel.text = GameManager.main.vUserData.aPlayerRecord.aBestHeight.ToString();
        GameManager.main.vUserData.UpdateRanking(true);
        GameManager.main.SavePlay();

        aPreGrade = GameManager.main.vUserData.aLastGrade;
        aPreTableIdx = GameManager.main.vUserData.aLastRanking - 1;
        int lastRanking = GameManager.main.vUserData.aLastRanking;
        aCurrentGrade = GameManager.main.vUserData.aGrade;
        aCurrentTableIdx = GameManager.main.vUserData.aRanking - 1;

        if (aPreGrade < aCurrentGrade)
            aPreTableIdx = GameConfig.@get.aGameRankingDataCount - 1;
        else if (aPreGrade > aCurrentGrade)
            aPreTableIdx = 0;

        lobbyManager.lobbyControl.UpdateGradeIcon(aPreGrade);

        // Whenever the grades differ, this is the value that stands: the last slot if the previous
        // grade was higher, otherwise slot 0.
        if (aPreGrade != aCurrentGrade)
            aPreTableIdx = aPreGrade > aCurrentGrade ? GameConfig.@get.aGameRankingDataCount - 1 : 0;

        int ranking = 1;
        int prevHeight = 0;
        GameRankingData prevData = null;
        for (int i = 0; i < GameConfig.@get.aGameRankingDataCount; i++)
        {
            int dataIdx;
            // Orders the data so the player's current entry sits at the old slot and the entries
            // between are shifted by one. Example: current 2, previous 5 gives slots 2..4 showing
            // data 3..5 and slot 5 showing data 2.
            if (aCurrentTableIdx < aPreTableIdx)
            {
                if (i >= aCurrentTableIdx && i < aPreTableIdx)
                    dataIdx = i + 1;
                else if (i == aPreTableIdx)
                    dataIdx = aCurrentTableIdx;
                else
                    dataIdx = i;
            }
            else if (aCurrentTableIdx > aPreTableIdx)
            {
                if (i <= aCurrentTableIdx && i > aPreTableIdx)
                    dataIdx = i - 1;
                else if (i == aPreTableIdx)
                    dataIdx = aCurrentTableIdx;
                else
                    dataIdx = i;
            }
            else
            {
                dataIdx = i;
            }

            GameRankingData data = GameManager.main.aRankingDataTable.aDatas[dataIdx];
            RankPanel panel = lobbyManager.rankPanelList[i];

            // The player's slot shows the last ranking. The next entries compare against the
            // height above the player, or int.MaxValue at the top.
            if (i == aPreTableIdx)
            {
                ranking = lastRanking;
                if (i == 0)
                    prevHeight = int.MaxValue;
                else
                    prevHeight = prevData.aRecord.aBestHeight;
            }
            else if (i == 0)
            {
                ranking = 1;
                prevHeight = data.aRecord.aBestHeight;
            }
            else if (data.aRecord.aBestHeight < prevHeight)
            {
                ranking = i + 1;
                prevHeight = data.aRecord.aBestHeight;
            }

            _UpdatePanel(panel, data, ranking);
            prevData = data;
        }

        // The label reads the table at the old slot index, not the computed loop rank.
        vRankingLabel.text = GameConfig.@get.GetRankingText(GameManager.main.aRankingDataTable.aDatas[aPreTableIdx].aRanking);
    }

    /// <summary>
    /// Shows the player's current table entry in the panel at the old slot, with the player's own
    /// character spec written into that entry.
    /// </summary>
    public void RefreshPlayerPanel()
    {
        RankPanel panel = lobbyManager.rankPanelList[aPreTableIdx];
        GameRankingData data = GameManager.main.aRankingDataTable.aDatas[aCurrentTableIdx];
        data.aCharacterSpec = GameManager.main.vUserData.aPlayerCharacterSpec;
        _UpdatePanel(panel, data, data.aRanking);
    }

    /// <summary>
    /// Rewrites every rank text straight from the table, then syncs previous with current so the
    /// list counts as up to date.
    /// </summary>
    public void RefreshRanking()
    {
        for (int i = 0; i < GameConfig.@get.aGameRankingDataCount; i++)
        {
            lobbyManager.rankPanelList[i].rankText.text = GameConfig.@get.GetRankingText(GameManager.main.aRankingDataTable.aDatas[i].aRanking);
        }

        vRankingLabel.text = GameConfig.@get.GetRankingText(GameManager.main.aRankingDataTable.aDatas[aCurrentTableIdx].aRanking);
        GameManager.main.vUserData.ResetRankingUpNotification();

        aPreGrade = aCurrentGrade;
        aPreTableIdx = aCurrentTableIdx;
        lobbyManager.lobbyControl.UpdateGradeIcon(aCurrentGrade);
    }

    /// <summary>
    /// Fills one reward panel per grade from 1 to aGameRankingGradeCount - 1, using panel grade -
    /// 1. The height is the simulator's best height for that grade at position
    /// aGameRankingDataCount.
    /// </summary>
    public void UpdateRankRewardPanelList(List<LobbyRankRewardPanel> pRankRewardPanelList)
    {
        for (int grade = 1; grade <= GameConfig.@get.aGameRankingGradeCount - 1; grade++)
        {
            JumpAccountGradeSpec spec = JumpAccountGradeSpecTable.@get.FindSpec(grade);
            int height = GameManager.main.vRankingSimulator.GetData(grade, GameConfig.@get.aGameRankingDataCount).aRecord.aBestHeight;
            LobbyRankRewardPanel rewardPanel = pRankRewardPanelList[grade - 1];

            rewardPanel.gradeIconImage.sprite = AssetManager.@get.Load<Sprite>(spec.aIconAssetKey);
            rewardPanel.UpdateHeightText(height);
            rewardPanel.goldText.text = spec.aRandUpGold.ToString();
        }
    }

    private void _UpdatePanel(RankPanel pRankPanel, GameRankingData pRankingData, int pRanking)
    {
        pRankPanel.rankText.text = GameConfig.@get.GetRankingText(pRanking);
        pRankPanel.userNameText.text = pRankingData.aUserName;
        pRankPanel.maxHeightText.text = pRankingData.aRecord.aBestHeight.ToString() + "m";
        pRankPanel.skill1CountText.text = pRankingData.aRecord.aSkill1Count.ToString();
        pRankPanel.skill2CountText.text = pRankingData.aRecord.aSkill2Count.ToString();
        pRankPanel.characterIconImage.sprite = AssetManager.@get.Load<Sprite>(pRankingData.aCharacterSpec.aIconAssetKey);
    }
    #endregion
}
