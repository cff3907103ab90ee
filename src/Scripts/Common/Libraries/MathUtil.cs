using UnityEngine;

public static class MathUtil {
	// 각도(degree) 보간: 짧은 방향으로 돈다
	public static float LerpDegree(float pFrom, float pTo, float pFactor) {
		float lDelta = (pTo - pFrom) % 360f;
		if (lDelta > 180f)
			lDelta -= 360f;
		else if (lDelta < -180f)
			lDelta += 360f;
		return pFrom + lDelta * Mathf.Clamp01(pFactor);
	}
}
