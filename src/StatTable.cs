using System;

public class StatTable<T_Stat> where T_Stat : struct, IConvertible, IComparable, IFormattable {
	public delegate void OnStatChangeDelegate(int pStatIdx);

	protected int[] mStats;
	protected OnStatChangeDelegate[] mOnStatChangeDelegates;

	public StatTable() {
		int lStatCount = System.Enum.GetValues(typeof(T_Stat)).Length;
		mStats = new int[lStatCount];
		mOnStatChangeDelegates = new OnStatChangeDelegate[lStatCount];
	}
	public OnStatChangeDelegate[] aOnStatChangeDelegates { get { return mOnStatChangeDelegates; } }

	public int Get(int pStatIdx) {
		return mStats[pStatIdx];
	}
	public void Set(int pStatIdx, int pValue) {
		mStats[pStatIdx] = pValue;
	}
}
