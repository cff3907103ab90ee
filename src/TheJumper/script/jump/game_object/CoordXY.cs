using UnityEngine;

// 시뮬레이션 좌표 (1/1000 월드 단위)
public struct CoordXY
{
	public int x;
	public int y;

	public CoordXY(int pX, int pY)
	{
		x = pX;
		y = pY;
	}

	public static Vector3 ToWorld(CoordXY pCoord)
	{
		return new Vector3(pCoord.x * 0.001f, pCoord.y * 0.001f, 0f);
	}

	public override string ToString()
	{
		return string.Format("({0},{1})", x, y);
	}
}
