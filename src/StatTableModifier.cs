/*
 * Holds a per-stat set of modifiers for the stat enum T_Stat and applies them to a StatTable. Init
 * sizes every array by the enum's value count, Add calls record one modifier per stat and append
 * its index to an ordered list, and the Modify methods walk that list (or one index) to rewrite
 * table values. With a max level above 1 it also precomputes a value row for each level, and level
 * 1's row doubles as the plain value array. After each change the stat's change delegate, if set,
 * is called with the stat index.
 */
using System;
using UnityEngine;

public class StatTableModifier<T_Stat> where T_Stat : struct, IConvertible, IComparable, IFormattable {

	/// <summary>
	/// Indexed by the stat's integer value; None marks a stat with no modifier.
	/// </summary>
	protected StatModifyType[] mModifyTypes;

	protected int mMaxLevel;
	/// <summary>
	/// Rows 1..mMaxLevel are filled; row 0 stays null, so levels are 1-based.
	/// </summary>
	protected int[][] mLevelModifyValues;

	protected int[] mModifyValues;
	protected int mModifyStatCount;
	/// <summary>
	/// Stat indices in the order they were added; the first mModifyStatCount entries are valid.
	/// </summary>
	protected int[] mModifyStatIdxs;

	public StatTableModifier () {
		Init(1);
	}
	public StatTableModifier(int pMaxLevel) {
		Init(pMaxLevel);
	}
	public StatModifyType[] aStatModifyTypes { get { return mModifyTypes; } }
	public int[] aModifyValues {  get { return mModifyValues; } }
	public int aModifyStatCount { get { return mModifyStatCount; } }
	public int[] aModifyStatIdxs { get { return mModifyStatIdxs; } }

	public void Init(int pMaxLevel) {
		int lStatCount = System.Enum.GetValues(typeof(T_Stat)).Length;
		mModifyTypes = new StatModifyType[lStatCount];
		for (int i = 0; i < lStatCount; ++i) {
			mModifyTypes[i] = StatModifyType.None;
		}
		mMaxLevel = pMaxLevel;

		// For more than one level, mModifyValues is the same array as row 1, so ModifyStat and
		// ModifyStatTable use level-1 values.
		if (mMaxLevel > 1) {
			mLevelModifyValues = new int[1 + mMaxLevel][];
			for (int i = 1; i <= mMaxLevel; ++i) {
				mLevelModifyValues[i] = new int[lStatCount];
			}
			mModifyValues = mLevelModifyValues[1];
		}
		else {
			mModifyValues = new int[lStatCount];
		}
		mModifyStatCount = 0;
		mModifyStatIdxs = new int[lStatCount];
	}

	public void AddModifyIntStat(T_Stat pModifyStat, StatModifyType pModifyType , int pModifyIntValue) {
		int i = System.Convert.ToInt32(pModifyStat);
		// Each stat takes one modifier; a second add is logged and ignored, which also keeps
		// mModifyStatIdxs from overflowing.
		if (mModifyTypes[i] != StatModifyType.None) {
			Debug.LogError("already modified stat:" + i);
			return;
		}
		mModifyTypes[i] = pModifyType;

		if (mMaxLevel > 1) {
			mLevelModifyValues[1][i] = pModifyIntValue;
			// Ratio values are in units of 1/10000 and compound per level: with 11000, level 1 is
			// 11000, level 2 is 11000*11000/10000 = 12100, and level 3 is 13310. Add and Overwrite
			// keep the same value at every level.
			for (int j = 2; j <= mMaxLevel; ++j) {
				mLevelModifyValues[j][i] = (pModifyType == StatModifyType.Ratio) ? (int)((long)mLevelModifyValues[j - 1][i] * (long)pModifyIntValue / 10000) : pModifyIntValue;
			}
		}
		else {
			mModifyValues[i] = pModifyIntValue;
		}

		mModifyStatIdxs[mModifyStatCount++] = i;
	}
	public void AddModifyBoolStat(T_Stat pModifyStat, StatModifyType pModifyType , bool pModifyBoolValue) {
		int i = System.Convert.ToInt32(pModifyStat);
		if (mModifyTypes[i] != StatModifyType.None) {
			Debug.LogError("already modified stat:" + i);
			return;
		}
		if (pModifyType != StatModifyType.Overwrite) {
			Debug.LogError("bool stat must be overwrited:" + i);
			return;
		}
		mModifyTypes[i] = pModifyType;

		if (mMaxLevel > 1) {
			for (int j = 1; j <= mMaxLevel; ++j) {
				// Bools are stored as 1 or 0 and allowed only as Overwrite, so each level gets the
				// same value.
				mLevelModifyValues[j][i] = (pModifyBoolValue) ? 1 : 0;
			}
		}
		else {
			mModifyValues[i] = (pModifyBoolValue) ? 1 : 0;
		}

		mModifyStatIdxs[mModifyStatCount++] = i;
	}

	public void ModifyStatTable (StatTable<T_Stat> pStatTable) {
		// Modifiers are applied in the order they were added.
		for (int i = 0; i < mModifyStatCount; ++i) {
			int lStatIdx = mModifyStatIdxs[i];
			if (mModifyTypes[lStatIdx] == StatModifyType.None) {
				continue;
			}
			switch(mModifyTypes[lStatIdx]) {
			case StatModifyType.Ratio:
				// The multiply is done in long so a large stat times a ratio can't overflow before
				// dividing. For example, 200 with 15000 gives 200*15000/10000 = 300, and division
				// truncates toward zero.
				pStatTable.Set(lStatIdx, (int)((long)pStatTable.Get(lStatIdx) * (long)mModifyValues[lStatIdx] / 10000));
				break;		
			case StatModifyType.Add:
				pStatTable.Set(lStatIdx, pStatTable.Get(lStatIdx) + mModifyValues[lStatIdx]);
				break;
			case StatModifyType.Overwrite:
				pStatTable.Set(lStatIdx, mModifyValues[lStatIdx]);
				break;
			default:
				Debug.LogError("not implemented yet");
				break;
			}
			// The delegate runs after Set, so handlers see the new value.
			if (pStatTable.aOnStatChangeDelegates[lStatIdx] != null) {
				pStatTable.aOnStatChangeDelegates[lStatIdx].Invoke(lStatIdx);
			}
		}		
	}
	
	public void ModifyLevelStatTable (StatTable<T_Stat> pStatTable ,int pLevel) {
		for (int i = 0; i < mModifyStatCount; ++i) {
			int lStatIdx = mModifyStatIdxs[i];
			if (mModifyTypes[lStatIdx] == StatModifyType.None) {
				continue;
			}
			// This needs mMaxLevel above 1 and pLevel from 1 to mMaxLevel. Otherwise the level
			// rows are null or out of range.
			int lModifyValue = mLevelModifyValues[pLevel][lStatIdx];
			switch(mModifyTypes[lStatIdx]) {
			case StatModifyType.Ratio:
				pStatTable.Set(lStatIdx, (int)((long)pStatTable.Get(lStatIdx) * (long)lModifyValue / 10000));
				break;		
			case StatModifyType.Add:
				pStatTable.Set(lStatIdx, pStatTable.Get(lStatIdx) + lModifyValue);
				break;
			case StatModifyType.Overwrite:
				pStatTable.Set(lStatIdx, lModifyValue);
				break;
			default:
				Debug.LogError("not implemented yet");
				break;
			}
			if (pStatTable.aOnStatChangeDelegates[lStatIdx] != null) {
				pStatTable.aOnStatChangeDelegates[lStatIdx].Invoke(lStatIdx);
			}
		}		
	}

	public void ModifyStat (StatTable<T_Stat> pStatTable ,int pStatIdx) {
		// Stats with no modifier are left unchanged and their delegate isn't called.
		if (mModifyTypes[pStatIdx] == StatModifyType.None) {
			return;
		}
		switch(mModifyTypes[pStatIdx]) {
		case StatModifyType.Ratio:
			pStatTable.Set(pStatIdx, (int)((long)pStatTable.Get(pStatIdx) * (long)mModifyValues[pStatIdx] / 10000));
			break;		
		case StatModifyType.Add:
			pStatTable.Set(pStatIdx, pStatTable.Get(pStatIdx) + mModifyValues[pStatIdx]);
			break;
		case StatModifyType.Overwrite:
			pStatTable.Set(pStatIdx, mModifyValues[pStatIdx]);
			break;
		default:
			Debug.LogError("not implemented yet");
			break;
		}
		if (pStatTable.aOnStatChangeDelegates[pStatIdx] != null) {
			pStatTable.aOnStatChangeDelegates[pStatIdx].Invoke(pStatIdx);
		}
	}

	public void ModifyLevelStat (StatTable<T_Stat> pStatTable ,int pStatIdx, int pLevel) {
		if (mModifyTypes[pStatIdx] == StatModifyType.None) {
			return;
		}
		// This has the same level-range rule as ModifyLevelStatTable.
		int lModifyValue = mLevelModifyValues[pLevel][pStatIdx];
		switch(mModifyTypes[pStatIdx]) {
		case StatModifyType.Ratio:
			pStatTable.Set(pStatIdx, (int)((long)pStatTable.Get(pStatIdx) * (long)lModifyValue / 10000));
			break;		
		case StatModifyType.Add:
			pStatTable.Set(pStatIdx, pStatTable.Get(pStatIdx) + lModifyValue);
			break;
		case StatModifyType.Overwrite:
			pStatTable.Set(pStatIdx, lModifyValue);
			break;
		default:
			Debug.LogError("not implemented yet");
			break;
		}
		if (pStatTable.aOnStatChangeDelegates[pStatIdx] != null) {
			pStatTable.aOnStatChangeDelegates[pStatIdx].Invoke(pStatIdx);
		}
	}
}
