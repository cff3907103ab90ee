/*
 * Parses an in-app billing response string by reading response_code, then parsing the value field.
 * The value goes into the caller's object when the code is SUCCESS (0), or into a new PPIABFail
 * for any other code.
 */
using CombatJson;

public class PPIABResponse
{
    public enum RESPONSE_CODE : int
    {
        SUCCESS           =  0
    }

    private PPIABValue mValue;
    private int mResponseCode;

    private const string cResponseCode = "response_code";
    private const string cValue = "value";

    public void Parse(string pJsonStr, PPIABValue pPPIABValue)
    {
        JSONObject lJsonObj = new JSONObject(pJsonStr);
        mResponseCode = (int) lJsonObj.GetField(cResponseCode ).n;

        JSONObject lValue = lJsonObj.GetField(cValue);

        if (mResponseCode == (int) RESPONSE_CODE.SUCCESS )
        {
            mValue = pPPIABValue;
        }
        else
        {
            // On failure the object passed in is left unparsed, so callers must check
            // vResponseCode before casting vValue to the type they expect.
            mValue = new PPIABFail();
        }

        mValue.Parse(lValue);
    }

    public int vResponseCode
    {
        get
        {
            return mResponseCode;
        }
    }

    public PPIABValue vValue
    {
        get
        {
            return mValue;
        }
    }
}
