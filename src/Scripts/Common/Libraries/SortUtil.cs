using System;
using System.Collections.Generic;

public class SortUtil {
	public static void SortList<T>(List<T> pList, Comparison<T> pComparison) {
		pList.Sort(pComparison);
	}
}
