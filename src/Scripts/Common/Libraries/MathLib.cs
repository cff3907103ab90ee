using UnityEngine;

public class MathLib {
	public static Rect Lerp(Rect pFrom, Rect pTo, float pFactor) {
		return new Rect(Mathf.Lerp(pFrom.x, pTo.x, pFactor), Mathf.Lerp(pFrom.y, pTo.y, pFactor), Mathf.Lerp(pFrom.width, pTo.width, pFactor), Mathf.Lerp(pFrom.height, pTo.height, pFactor));
	}
}
