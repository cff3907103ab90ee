/*
 * Fills a caller-supplied array with points sampled evenly along a piecewise cubic Hermite curve
 * through the weight points, using tangents of half the difference between neighbouring points.
 * Sample positions are spread across all segments by index, so the first and last outputs land on
 * the first and last weight points. Results are written in place, and at least three weight points
 * are needed because the end branches read two points ahead or behind.
 */
using UnityEngine;

public class Spline {
    public Spline() {
    }

    public static void GetCurve(Vector2[] pWeightPoints, Vector2[] pCurvePoints) {
        float A, B, Q, C0, C1, C2, C3;
        Vector2 AT0, AT1, BT0, BT1, T1, T0;
        // Number of intervals between samples; 11 curve points give 10.
        int PointLength = pCurvePoints.Length - 1;
        for (int zSplineIdx = 0; zSplineIdx < pWeightPoints.Length; zSplineIdx++) {
            for (int zCurveIndex = 0; zCurveIndex < pCurvePoints.Length; zCurveIndex++) {
                // Maps the sample index onto the weight-point parameter: with 3 weight points and
                // 11 samples, index 5 gives u = 1.0 and index 10 gives u = 2.0, which the clamp
                // below folds into the last segment with t = 1.
                float u = (float)zCurveIndex * (pWeightPoints.Length - 1) / (float)PointLength;
                int zSeg = Mathf.Min((int)u, pWeightPoints.Length - 2);
                // Each sample is computed only in the outer pass that owns its segment; the last
                // segment belongs to the final index, since no branch below handles index
                // Length-2.
                if (zSeg != (zSplineIdx == pWeightPoints.Length - 1 ? zSplineIdx - 1 : zSplineIdx)) continue;
                float i = u - zSeg;
                A = i * i;
                B = 1.0f - i;
                Q = 2.0f * i;
                // Hermite basis weights for start point, start tangent, end point and end tangent;
                // t = 0 gives (1,0,0,0) and t = 1 gives (0,0,1,0).
                C0 = (1 + Q) * B * B;
                C1 = i * B * B;
                C2 = A * (3.0f - Q);
                C3 = A * (i - 1.0f);
                if (zSplineIdx == 0) {
                    // The first segment has no point before it, so its start tangent comes from
                    // P1-P0 and its end tangent from P2-P0.
                    AT1 = _GetTangent(pWeightPoints[zSplineIdx + 1], pWeightPoints[zSplineIdx]);
                    AT0 = _GetTangent(pWeightPoints[zSplineIdx + 2], pWeightPoints[zSplineIdx]);
                    pCurvePoints[zCurveIndex] = new Vector2(
                            C0 * pWeightPoints[zSplineIdx].x + C1 * AT1.x + C2 * pWeightPoints[zSplineIdx + 1].x + C3 * AT0.x,
                            C0 * pWeightPoints[zSplineIdx].y + C1 * AT1.y + C2 * pWeightPoints[zSplineIdx + 1].y + C3 * AT0.y);
                } else if (zSplineIdx < pWeightPoints.Length - 2) {
                    BT0 = _GetTangent(pWeightPoints[zSplineIdx + 1],
                        pWeightPoints[zSplineIdx - 1]);
                    T1 = _GetTangent(pWeightPoints[zSplineIdx + 2],
                       pWeightPoints[zSplineIdx]);
                    pCurvePoints[zCurveIndex] = new Vector2(
                        C0 * pWeightPoints[zSplineIdx].x + C1 * BT0.x + C2 * pWeightPoints[zSplineIdx + 1].x + C3 * T1.x,
                        C0 * pWeightPoints[zSplineIdx].y + C1 * BT0.y + C2 * pWeightPoints[zSplineIdx + 1].y + C3 * T1.y);
                } else if (zSplineIdx == pWeightPoints.Length - 1) {
                    // The last segment mirrors the first: its start tangent spans two points back,
                    // and its end tangent is the one-sided difference to its predecessor.
                    T0 = _GetTangent(pWeightPoints[zSplineIdx],
                        pWeightPoints[zSplineIdx - 2]);
                    T1 = _GetTangent(pWeightPoints[zSplineIdx],
                        pWeightPoints[zSplineIdx - 1]);
                    pCurvePoints[zCurveIndex] = new Vector2(
                        C0 * pWeightPoints[zSplineIdx - 1].x + C1 * T0.x + C2 * pWeightPoints[zSplineIdx].x + C3 * T1.x,
                        C0 * pWeightPoints[zSplineIdx - 1].y + C1 * T0.y + C2 * pWeightPoints[zSplineIdx].y + C3 * T1.y);
                }
            }
        }
    }

    static Vector2 _GetTangent(Vector2 p1, Vector2 p2) {
        return new Vector2((p1.x - p2.x) / 2.0f, (p1.y - p2.y) / 2.0f);
    }
}
