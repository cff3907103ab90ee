/*
 * Editor-only debug helpers: assertions and line drawings go through Unity's Debug API. Methods
 * marked Conditional("UNITY_EDITOR") are removed at call sites, along with the evaluation of their
 * arguments, in builds without that symbol. LogVector is not conditional and formats vectors to at
 * most two decimals.
 */
using System.Diagnostics; // visual studio
using UnityEngine;
using Debug = UnityEngine.Debug;

public class DebugUtil
{
	/// <summary>
	/// The circle is drawn as this many segments; 36 gives 2π/36 radians, or 10 degrees, per step.
	/// </summary>
	internal const int cCirclePrecision = 36;
	internal const float cCircleSnapRadian = Mathf.PI * 2.0f / cCirclePrecision;

	public DebugUtil()
	{
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void Assert(bool pCondition, string pMessage)
	{
		if (!pCondition)
		{
			Debug.LogError("Assert: " + pMessage);
		}
	}
	
	//디버깅 화면에 벡터를 출력할 목적으로 만들어졌음
	public static string LogVector(Vector2 pVector)
	{
		return string.Format("({0:0.##},{1:0.##})", pVector.x, pVector.y);
	}
	
	//디버깅 화면에 벡터를 출력할 목적으로 만들어졌음
	public static string LogVector(Vector3 pVector)
	{
		return string.Format("({0:0.##},{1:0.##},{2:0.##})", pVector.x, pVector.y, pVector.z);
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void DrawAxis(Vector3 pOrigin, Quaternion pRotation, float pScale, float pDuration, bool pDepthTest)
	{
		Vector3 lAxis_x = pRotation * new Vector3(pScale, 0, 0);
		Vector3 lAxis_y = pRotation * new Vector3(0, pScale, 0);
		Vector3 lAxis_z = pRotation * new Vector3(0, 0, pScale);

		Debug.DrawLine(pOrigin, pOrigin + lAxis_x, Color.red, pDuration, pDepthTest);
		Debug.DrawLine(pOrigin, pOrigin + lAxis_y, Color.green, pDuration, pDepthTest);
		Debug.DrawLine(pOrigin, pOrigin + lAxis_z, Color.blue, pDuration, pDepthTest);
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void DrawAxis(float pScale, float pDuration, bool pDepthTest)
	{
		Debug.DrawLine(Vector3.zero, new Vector3(pScale, 0, 0), Color.red, pDuration, pDepthTest);
		Debug.DrawLine(Vector3.zero, new Vector3(0, pScale, 0), Color.green, pDuration, pDepthTest);
		Debug.DrawLine(Vector3.zero, new Vector3(0, 0, pScale), Color.blue, pDuration, pDepthTest);
	}

	[Conditional("UNITY_EDITOR")]
	public static void DrawPlaneY(Rect pArea, float pY, Color pColor, float pDuration, bool pDepthTest)
	{
		// The Rect's x maps to world X and its y maps to world Z, and the four edges are drawn at
		// height pY.
		Debug.DrawLine(new Vector3(pArea.xMin, pY, pArea.yMin), new Vector3(pArea.xMin, pY, pArea.yMax), pColor, pDuration, pDepthTest);
		Debug.DrawLine(new Vector3(pArea.xMin, pY, pArea.yMax), new Vector3(pArea.xMax, pY, pArea.yMax), pColor, pDuration, pDepthTest);
		Debug.DrawLine(new Vector3(pArea.xMax, pY, pArea.yMax), new Vector3(pArea.xMax, pY, pArea.yMin), pColor, pDuration, pDepthTest);
		Debug.DrawLine(new Vector3(pArea.xMax, pY, pArea.yMin), new Vector3(pArea.xMin, pY, pArea.yMin), pColor, pDuration, pDepthTest);
	}
	
	[Conditional("UNITY_EDITOR")]
	public static void DrawCircleY(Vector3 pCenter, float pRadius, Color pColor, float pDuration, bool pDepthTest)
	{
		Vector3 lPreCenter;
		Vector3 lCurrentCenter = pCenter;
		
		// Starts at angle 0, which is +Z from the center, matching sin(0)=0 and cos(0)=1 in the
		// loop.
		lCurrentCenter.z += pRadius;
		// Traces the circle in the XZ plane; step i=36 reaches 2π and lands back on the start
		// point, closing the circle.
		for (int i = 1; i <= cCirclePrecision; ++i)
		{
			lPreCenter = lCurrentCenter;
			lCurrentCenter = new Vector3(pCenter.x + pRadius * Mathf.Sin(i * cCircleSnapRadian), pCenter.y, pCenter.z + pRadius * Mathf.Cos(i * cCircleSnapRadian));
			
			Debug.DrawLine(lPreCenter, lCurrentCenter, pColor, pDuration, pDepthTest);
		}
	}

	// 임시객체를 화면에 표시하고 잊어버림(Garbage Collection의 대상이 될 수 있기 때문에 사용하지 않는 것을 권장함)
	[Conditional("UNITY_EDITOR")]
	public static void CreateSphere(Vector3 pCenter, float pScale)
	{
		GameObject DebugSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		Transform DebugSphereTranform = DebugSphere.transform;
		DebugSphereTranform.position = pCenter;
		
		// A new primitive already has a scale of 1, so the scale is only set when it differs.
		if (pScale != 1.0f)
		{
			DebugSphereTranform.localScale = new Vector3(pScale, pScale, pScale);
		}
	}
}
