/*
 * On Awake, writes the GPU name, device model, system memory size, shader level and current screen
 * resolution into this object's Text as one slash-separated line.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test_DeviceInfo : MonoBehaviour
{
    void Awake()
    {
        Text infoText = GetComponent<Text>();
        string gpu = SystemInfo.graphicsDeviceName;
        string deviceName = SystemInfo.deviceModel;
        string ram = SystemInfo.systemMemorySize.ToString();
        string shaderLevel = SystemInfo.graphicsShaderLevel.ToString();
        string resolution = Screen.currentResolution.ToString();

        infoText.text = "Gpu =" + gpu + "/  DeviceName =" + deviceName + "/   Ram =" + ram + "/   ShaderLevel =" + shaderLevel + "/   resolution =" + resolution;
    }
}
