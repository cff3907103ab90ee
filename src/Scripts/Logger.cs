using UnityEngine;

/// <summary>
/// 게임 로그 (UnityEngine.Logger 대신 쓰는 전역 로거)
/// </summary>
public static class Logger
{
    public static void Log(string pMessage)
    {
        Debug.Log(pMessage);
    }

    public static void LogWarning(string pMessage)
    {
        Debug.LogWarning(pMessage);
    }

    public static void LogError(string pMessage)
    {
        Debug.LogError(pMessage);
    }
}
