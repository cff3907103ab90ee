/*
 * Keeps the last awakened instance reachable through main until it is destroyed.
 */
using UnityEngine;

public class LobbyUtil : MonoBehaviour 
{
	private static LobbyUtil sMain;
	public static LobbyUtil main
	{
		get
		{
			return sMain;
		}
	}

	void Awake()
	{
		sMain = this;
	}

	void OnDestroy()
	{
		if (sMain == this)
		{
			sMain = null;
		}
	}
}
