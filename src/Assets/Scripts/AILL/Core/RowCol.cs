/*
 * Integer grid coordinate where row runs along world z (or y for the XY helpers) and col along
 * world x, with arithmetic, comparison and conversions to Unity vectors, angles and rotations.
 * Grid and world positions are linked by a fixed scale of 100 grid units per world unit, applied
 * in ToRowCol and undone in ToWorld. Direction helpers measure yaw in degrees from the +row axis
 * toward +col, matching Unity's y rotation where 0 faces +z and 90 faces +x.
 */
using UnityEngine;

[System.Serializable]
public struct RowCol {
    public int row;
    public int col;

    public static RowCol zero = new RowCol(0, 0);

    public RowCol(int pRow, int pCol) {
        row = pRow;
        col = pCol;
    }

    public static RowCol operator -(RowCol pA) {
        return new RowCol(-pA.row, -pA.col);
    }

    public static RowCol operator -(RowCol pA, RowCol pB) {
        return new RowCol(pA.row - pB.row, pA.col - pB.col);
    }

    public static bool operator !=(RowCol pLhs, RowCol pRhs) {
        return (pLhs.row != pRhs.row || pLhs.col != pRhs.col) ? true : false;
    }

    public static RowCol operator *(int pD, RowCol pA) {
        return new RowCol(pD * pA.row, pD * pA.col);
    }

    public static RowCol operator *(RowCol pA, int pD) {
        return new RowCol(pA.row * pD, pA.col * pD);
    }

    /// <summary>
    /// Integer division truncates toward zero per component, so (5,-3)/2 gives (2,-1); a zero
    /// divisor throws.
    /// </summary>
    public static RowCol operator /(RowCol pA, int pD) {
        return new RowCol(pA.row / pD, pA.col / pD);
    }

    public static RowCol operator +(RowCol pA, RowCol pB) {
        return new RowCol(pA.row + pB.row, pA.col + pB.col);
    }

    public static bool operator ==(RowCol pLhs, RowCol pRhs) {
        return (pLhs.row == pRhs.row && pLhs.col == pRhs.col) ? true : false;
    }

    public override bool Equals(object other) {
        // Equality is componentwise through operator ==; any object that is not a RowCol,
        // including null, is unequal.
        return other is RowCol && this == (RowCol)other;
    }

    public override int GetHashCode() {
        // Both components are mixed so transposed pairs usually differ: (2,3) gives a = 2 + 4/2 =
        // 4 and hash 3 + 16 = 19, while (3,2) gives a = 3 + 3/2 = 4 and hash 2 + 16 = 18.
        int a = row + (col + 1) / 2;
        return col + a * a;
    }

    public static RowCol Max(RowCol pLhs, RowCol pRhs) {
        return new RowCol(Mathf.Max(pLhs.row, pRhs.row), Mathf.Max(pLhs.col, pRhs.col));
    }

    public static RowCol Min(RowCol pLhs, RowCol pRhs) {
        return new RowCol(Mathf.Min(pLhs.row, pRhs.row), Mathf.Min(pLhs.col, pRhs.col));
    }

    public static RowCol FromVector2(Vector2 pVector2) {
        // Vector x becomes col and y becomes row; the int casts truncate toward zero, so 2.9
        // becomes 2 and -2.9 becomes -2.
        return new RowCol((int)pVector2.y, (int)pVector2.x);
    }

    public static RowCol FromVectorXY(Vector3 pVector3) {
        return new RowCol((int)pVector3.y, (int)pVector3.x);
    }

    public static RowCol FromVectorXZ(Vector3 pVector3) {
        return new RowCol((int)pVector3.z, (int)pVector3.x);
    }

    public static Vector2 ToVector2(RowCol pRowCol) {
        return new Vector2((float)pRowCol.col, (float)pRowCol.row);
    }

    public static Vector3 ToVectorXY(RowCol pRowCol) {
        return new Vector3((float)pRowCol.col, (float)pRowCol.row);
    }

    public static Vector3 ToVectorXZ(RowCol pRowCol) {
        return new Vector3((float)pRowCol.col, 0.0f, (float)pRowCol.row);
    }

    /// <summary>
    /// Scale between world and grid units: one world unit spans 100 grid steps, so world x 1.25
    /// maps to col 125.
    /// </summary>
    public const float cToRowCol = 100.0f;
    public const float cToWorld = 0.01f;

    public static RowCol ToRowCol(Vector3 pWorld) {
        // World z feeds row and x feeds col; y is dropped and anything below one grid step is
        // truncated toward zero.
        return new RowCol((int)(pWorld.z * cToRowCol), (int)(pWorld.x * cToRowCol));
    }

    public static Vector3 ToWorld(RowCol pRowCol) {
        return new Vector3(pRowCol.col * cToWorld, 0.0f, pRowCol.row * cToWorld);
    }

    public static Vector3 ToWorld(RowCol pRowCol, float pWorldY) {
        return new Vector3(pRowCol.col * cToWorld, pWorldY, pRowCol.row * cToWorld);
    }

    public static int SqrMagnitude(RowCol pA) {
        return pA.row * pA.row + pA.col * pA.col;
    }

    public static int Magnitude(RowCol pA) {
        // The length is truncated, not rounded: (3,4) gives 5 but (1,1) gives 1.
        return (int)Mathf.Sqrt((float)(pA.row * pA.row + pA.col * pA.col));
    }

    public static float GetDirectionY(Quaternion pRotation) {
        return pRotation.eulerAngles.y;
    }

    public static float GetDirectionY(RowCol pRowColVector) {
        // Atan2 takes col as its first argument, so the angle is measured from +row toward +col:
        // (0,1) gives 90 and (-1,0) gives 180.
        float a = Mathf.Atan2(pRowColVector.col, pRowColVector.row) * Mathf.Rad2Deg;
        return a;
    }

    public static float GetDirectionY(Vector2 pWorldVector2) {
        float a = Mathf.Atan2(pWorldVector2.x, pWorldVector2.y) * Mathf.Rad2Deg;
        return a;
    }

    public static float GetDirectionY(Vector3 pWorldVector3) {
        float a = Mathf.Atan2(pWorldVector3.x, pWorldVector3.z) * Mathf.Rad2Deg;
        return a;
    }

    public static Quaternion GetRotation(float pDirectionY) {
        return Quaternion.Euler(0.0f, pDirectionY, 0.0f);
    }

    public static Quaternion GetRotation(RowCol pRowColVector) {
        return Quaternion.LookRotation(ToWorld(pRowColVector));
    }

    public static Quaternion GetRotation(Vector2 pWorldVector2) {
        // The vector is negated before LookRotation, so the result faces away from the given
        // direction, while the RowCol overload faces along it.
        return Quaternion.LookRotation(new Vector3(-pWorldVector2.x, 0.0f, -pWorldVector2.y));
    }

    public static Quaternion GetRotation(Vector3 pWorldVector3) {
        return Quaternion.LookRotation(new Vector3(-pWorldVector3.x, 0.0f, -pWorldVector3.z));
    }

    public static RowCol GetDirectionVector(float pDirectionY, int pSize) {
        // Inverse of GetDirectionY for grid vectors: cosine goes to row and sine to col, each
        // truncated; direction 90 with size 10 gives (0,10).
        return new RowCol(
            (int)(pSize * Mathf.Cos(pDirectionY * Mathf.Deg2Rad)),
            (int)(pSize * Mathf.Sin(pDirectionY * Mathf.Deg2Rad)));
    }

    public override string ToString() {
        return string.Format("({0},{1})", row, col);
    }

    public string ToString(string pFormat) {
        return string.Empty;
    }
};
