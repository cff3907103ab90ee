using System;

/// <summary>
/// 노드 서버(JavaScript)와 주고받는 시간 값 변환
/// </summary>
public static class NodeUtil
{
    public static readonly DateTime cDateTimeMinTime = new DateTime(1970, 1, 1);

    /// <summary>
    /// 로컬 시각을 그대로 1970-01-01 기준 밀리초로
    /// </summary>
    public static long GetLocalJavaScriptMilliseconds(DateTime pDateTime)
    {
        return (long)(pDateTime - cDateTimeMinTime).TotalMilliseconds;
    }

    /// <summary>
    /// UTC 로 바꾼 시각을 1970-01-01 기준 밀리초로
    /// </summary>
    public static long GetUtcJavaScriptMilliseconds(DateTime pDateTime)
    {
        return (long)(pDateTime.ToUniversalTime() - cDateTimeMinTime).TotalMilliseconds;
    }
}
