using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// 게임 서버 HTTP 요청 : WWWForm 을 서버 Url + 요청 이름으로 POST 하고, JSON 응답을 Dictionary 로 돌려준다.
/// </summary>
public class HttpConnector : MonoBehaviour
{
    /// <summary>
    /// None : 성공, LoginError : 서버가 에러 코드로 응답, NetworkError : 서버 응답 없음
    /// </summary>
    public enum ErrorCode
    {
        None,
        LoginError,
        NetworkError
    }

    public delegate void OnResponseDelegate(Dictionary<string, object> pResponse, ErrorCode pErrorCode, string pErrorMessage);

    /// <summary>
    /// 응답의 "RESULT" 성공 값 (그 밖의 값은 서버 에러 번호)
    /// </summary>
    private const string cResultOk = "0";

    /// <summary>
    /// 서버 url
    /// </summary>
    public string vUrl;

    /// <summary>
    /// 로그인 세션 쿠키
    /// </summary>
    private string mCookie;

    public IEnumerator Request(WWWForm pForm, string pRequestName, OnResponseDelegate pOnResponseDelegate)
    {
        Dictionary<string, string> lHeaders = pForm.headers;
        if (!string.IsNullOrEmpty(mCookie))
        {
            lHeaders["Cookie"] = mCookie;
        }

        WWW lWWW = new WWW(vUrl + pRequestName, pForm.data, lHeaders);
        yield return lWWW;

        string lCookie;
        if (lWWW.responseHeaders != null && lWWW.responseHeaders.TryGetValue("SET-COOKIE", out lCookie))
        {
            mCookie = lCookie.Split(';')[0];
        }

        Dictionary<string, object> lResponse = _ParseJson(lWWW.text) as Dictionary<string, object>;
        ErrorCode lErrorCode = ErrorCode.None;
        string lErrorMessage = string.Empty;
        object lResult;
        if (lResponse != null && lResponse.TryGetValue("RESULT", out lResult) && lResult.ToString() != cResultOk)
        {
            lErrorCode = ErrorCode.LoginError;
            lErrorMessage = lResult.ToString();
        }
        else if (lResponse == null || !string.IsNullOrEmpty(lWWW.error))
        {
            lErrorCode = ErrorCode.NetworkError;
            lErrorMessage = "ERROR : " + (string.IsNullOrEmpty(lWWW.error) ? "Invalid Response" : lWWW.error);
        }
        lWWW.Dispose();

        Debug.Log("HttpConnector : " + pRequestName + " : " + lErrorCode + " " + lErrorMessage);
        if (pOnResponseDelegate != null)
        {
            pOnResponseDelegate(lResponse, lErrorCode, lErrorMessage);
        }
    }

    private static object _ParseJson(string pText)
    {
        if (string.IsNullOrEmpty(pText))
        {
            return null;
        }
        try
        {
            using (JsonDocument lDocument = JsonDocument.Parse(pText))
            {
                return _ToObject(lDocument.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object _ToObject(JsonElement pElement)
    {
        switch (pElement.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> lDict = new Dictionary<string, object>();
                foreach (JsonProperty lProperty in pElement.EnumerateObject())
                {
                    lDict[lProperty.Name] = _ToObject(lProperty.Value);
                }
                return lDict;
            case JsonValueKind.Array:
                List<object> lList = new List<object>();
                foreach (JsonElement lItem in pElement.EnumerateArray())
                {
                    lList.Add(_ToObject(lItem));
                }
                return lList;
            case JsonValueKind.String:
                return pElement.GetString();
            case JsonValueKind.Number:
                long lLong;
                return pElement.TryGetInt64(out lLong) ? (object)lLong : pElement.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
