/*
 * Picks which protocol component the stage uses. Awake checks references and the random-state
 * length, then InitProtocol keeps only the chosen protocol's GameObject active and exposes it as
 * aJumpProtocol. InitProtocol works only once, and later calls return early, so changing
 * vProtocolType afterward changes nothing.
 */
using UnityEngine;

public class StageNetwork : MonoBehaviour
{
	public enum ProtocolType
	{
		Local,
		Photon,
		Finger
	}

	public Stage vStage;

	public StageLocalProtocol vLocalProtocol;

	public StagePhotonProtocol vPhotonProtocol;

	public StageFingerProtocol vFingerProtocol;

	public ProtocolType vProtocolType = ProtocolType.Photon;

	/// <summary>
	/// Expected empty or exactly 16 long; StageLocalProtocol uses the states only at 16.
	/// vRandomSeed feeds the local protocol and is overwritten with the server seed by
	/// StageFingerProtocol.
	/// </summary>
	public int[] vRandomStates;
	public int vRandomSeed = -1;

	public IJumpProtocol aJumpProtocol { get; private set; }

	bool mIsInited = false;

	void Awake()
	{
		if (vStage == null)
			Debug.LogError("vStage is empty - " + this);

		if (vLocalProtocol == null)
			Debug.LogError("vLocalProtocol is empty - " + this);

		if (vPhotonProtocol == null)
			Debug.LogError("vPhotonProtocol is empty - " + this);

		if (vFingerProtocol == null)
			Debug.LogError("vFingerProtocol is empty - " + this);

		// Another length only logs an error; the array is kept.
		if (vRandomStates.Length > 0 && vRandomStates.Length != 16)
			Debug.LogError("vRandomStates.Length mismatch, must be " + 16);

		InitProtocol();
	}

	public void InitProtocol()
	{
		if (mIsInited == true)
            return;

        mIsInited = true;

        vLocalProtocol.gameObject.SetActive(vProtocolType == ProtocolType.Local);
        vPhotonProtocol.gameObject.SetActive(vProtocolType == ProtocolType.Photon);
        vFingerProtocol.gameObject.SetActive(vProtocolType == ProtocolType.Finger);

		switch (vProtocolType)
        {
            case ProtocolType.Local: aJumpProtocol = vLocalProtocol; break;
            case ProtocolType.Photon: aJumpProtocol = vPhotonProtocol; break;
            case ProtocolType.Finger: aJumpProtocol = vFingerProtocol; break;
        }
    }
}
