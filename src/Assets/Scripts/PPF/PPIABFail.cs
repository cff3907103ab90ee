/*
 * Holds a failed in-app billing response value. Parse copies the result code, the message and the
 * error_params object, and the ErrorParams properties read the product ID and purchase time out of
 * that object on each access.
 */
using CombatJson;

public class PPIABFail : PPIABValue
{
    private string mResultCode;
    private string mResultMsg;
    private JSONObject mErrorParams;
    private int mRestoreCount;

    private const string cResultCode = "result_code";
    private const string cResultMsg = "result_msg";
    private const string cErrorParams = "error_params";
    private const string cPurchasedTime = "purchased_time";
    private const string cStoreProductId = "store_product_id";
    private const string cRestoreCount = "restore_count";

    public override void Parse(JSONObject pJsonObject)
    {
        mResultCode = pJsonObject.GetField(cResultCode).s;
        mResultMsg = pJsonObject.GetField(cResultMsg).s;
        mErrorParams = pJsonObject.GetField(cErrorParams);
        if (pJsonObject.HasField(cRestoreCount))
        {
            // restore_count is optional; when it is absent, mRestoreCount keeps its default of 0.
            mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
        }
    }

    public string aResultCode
    {
        get
        {
            return mResultCode;
        }
    }

    public string aResultMsg
    {
        get
        {
            return mResultMsg;
        }
    }

    public string aErrorParamsStoreProductId
    {
        get
        {
            // Reads from the saved error_params object, not from the top-level value.
            return mErrorParams.GetField(cStoreProductId).s;
        }
    }

    public int aErrorParamsPurchasedTime
    {
        get
        {
            // purchased_time is read as a JSON number and cast to int, dropping any fraction.
            return (int)mErrorParams.GetField(cPurchasedTime).n;
        }
    }

    public int aRestoreCount
    {
        get
        {
            return mRestoreCount;
        }
    }
}
