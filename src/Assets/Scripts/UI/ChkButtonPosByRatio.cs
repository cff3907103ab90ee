/*
 * Runs once at Awake: reduces the screen size to an aspect pair and, on screens at least 1.5 times
 * taller than wide, shifts the object by moveValue.
 */
using UnityEngine;

public class ChkButtonPosByRatio : MonoBehaviour {

	public Vector3 moveValue;

	void Awake()
	{
		Vector2 ratio = GetAspectRatio(Screen.width , Screen.height);
		SetTransPos(ratio);
	}
		
	public void SetTransPos(Vector2 ratio)
	{
		// For 1080x1920, GetAspectRatio gives (9,16), so 16/9≈1.78 passes and the object moves.
		float ratio_value = Mathf.Abs((ratio.y / ratio.x)) ;

        if (ratio_value < 1.5f)
        {
            return;
        }

        MoveTrans();
	}



	public Vector2 GetAspectRatio(int x, int y)
	{
		Vector2 vector2ret = new Vector2(0f, 0f);
		float aspect = (float)x / y;
		int multiplier = 0;
		do
		{
			
			// Stops at the first multiplier that makes aspect*multiplier whole at two decimals;
			// 0.5625 needs 16.
			multiplier++;
			if (System.Math.Round(aspect * multiplier, 2) == Mathf.RoundToInt(aspect * multiplier))
			{
				break;
			}
		}
		while (true);
		vector2ret = new Vector2((float) System.Math.Round(aspect * multiplier, 2), multiplier);
		if (vector2ret.y > 16f)
		{
			Mathf.Floor(vector2ret.x *= 0.5f);
			Mathf.Floor(vector2ret.y *= 0.5f);
			vector2ret.y -= 0.5f;
			Debug.Log("Floor");
		}
		return vector2ret;
	}

	public void MoveTrans()
	{
		transform.position += moveValue;
	}

	public void SetCanvasMatchMod()
	{
	}

}
