using UnityEngine;

public class ColorUtil {
	public static Color Color4ub(int pR, int pG, int pB, int pA) {
		return new Color(pR / 255.0f, pG / 255.0f, pB / 255.0f, pA / 255.0f);
	}
}
