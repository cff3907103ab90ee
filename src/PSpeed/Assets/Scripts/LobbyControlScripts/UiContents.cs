using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ContentCollector 가 채우는 키 목록 (키 = contentskey + PanalType + ContentMainIndex)
[System.Serializable]
public class UiContents
{
	public Dictionary<string, GameObject> actor = new Dictionary<string, GameObject>();
	public Dictionary<string, Text> varString = new Dictionary<string, Text>();
	public Dictionary<string, InputField> inputfield = new Dictionary<string, InputField>();
	public Dictionary<string, Image> icon = new Dictionary<string, Image>();
}
