/*
 * Replaces each assigned cutscene with an instance parented under this object at its origin with
 * unit scale, so later plays act on the copies. PlaySlate and the T key both play only the first
 * entry.
 */
using UnityEngine;

public class TestSlate : MonoBehaviour {


    public Slate.Cutscene[] slate;
    
	// Use this for initialization
	void Start () {

        for (int i = 0; i < slate.Length; i++)
        {
            if (slate[i] != null)
            {
                Slate.Cutscene clone = (Slate.Cutscene)UnityEngine.Object.Instantiate(slate[i]);
                Transform trans = clone.transform;
                trans.parent = transform;
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                slate[i] = clone;
            }
        }
    }

    public void PlaySlate()
    {
        slate[0].Play();
    }

	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("Play");
            slate[0].Play();

        }

	
	}
}
