/*
 * Holds one in-app purchase record. Parse copies fields from a JSON value, treating pay_id,
 * restore_count, purchase_token and transaction_type as optional and reading the rest
 * unconditionally. MakeReceipt repackages a subset of those fields, plus a caller-supplied
 * purchase type, into a new JSON object. PPIABUnfinishedPurchase builds a list of these records
 * from a JSON array.
 */
using CombatJson;

public class PPIABPurchase : PPIABValue
{
    private string mStoreProductId;
    private int mPurchasedTime;
    private bool mIsAlreadyPurchased;
    private string mDeveloperPayLoad;
    private string mUserPayLoad;
    private string mPayId;
    private int mRestoreCount;
    private string mPurchaseToken;
    private string mTransactionId;
    private string mStoreProductType;
    private string mTransactionType;

    private const string cStoreProductId = "store_product_id";
    private const string cPurchasedTime = "purchased_time";
    private const string cIsAlreadyPurchased = "is_already_purchased";
    private const string cDeveloperPayLoad = "developer_payload";
    private const string cUserPayLoad = "user_payload";
    private const string cPayId = "pay_id";
    private const string cRestoreCount = "restore_count";
    private const string cPurchaseToken = "purchase_token";
    private const string cTransactionId = "transaction_id";
    private const string cStoreProductType = "store_product_type";
    private const string cTransactionType = "transaction_type";

    public override void Parse(JSONObject pJsonObject)
    {
        mStoreProductId = pJsonObject.GetField(cStoreProductId).s;
        // The JSON number is cast to int, dropping any fractional part.
        mPurchasedTime = (int)pJsonObject.GetField(cPurchasedTime).n;
        mIsAlreadyPurchased = pJsonObject.GetField(cIsAlreadyPurchased).b;
        mDeveloperPayLoad = pJsonObject.GetField(cDeveloperPayLoad).s;
        mUserPayLoad = pJsonObject.GetField(cUserPayLoad).s;
        // For the optional fields, the member stays null when the field is absent, or 0 in the
        // case of mRestoreCount.
        if (pJsonObject.HasField(cPayId))
        {
            mPayId = pJsonObject.GetField(cPayId).s;
        }
        if (pJsonObject.HasField(cRestoreCount))
        {
            mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
        }
        if (pJsonObject.HasField(cPurchaseToken))
        {
            mPurchaseToken = pJsonObject.GetField(cPurchaseToken).s;
        }

        // transaction_id and store_product_type are read without a HasField check, unlike the
        // optional fields around them.
        mTransactionId = pJsonObject.GetField(cTransactionId).s;
        mStoreProductType = pJsonObject.GetField(cStoreProductType).s;
        if (pJsonObject.HasField(cTransactionType))
        {
            mTransactionType = pJsonObject.GetField(cTransactionType).s;
        }
    }

    /// <summary>
    /// Builds a receipt from transaction ID, developer payload, purchase token, pay ID and store
    /// product ID under the same keys Parse reads. Optional fields that were missing are passed
    /// along as their null member values.
    /// </summary>
    public JSONObject MakeReceipt(string pPurchaseType)
    {
        JSONObject lJson = new JSONObject();
        lJson.AddField(cTransactionId, aTransactionId);
        lJson.AddField(cDeveloperPayLoad, aDeveloperPayLoad);
        lJson.AddField(cPurchaseToken, aPurchaseToken);
        lJson.AddField(cPayId, aPayId);
        lJson.AddField(cStoreProductId, aStoreProductId);
        // purchase_type is not among the parsed fields; it exists only on the outgoing receipt and
        // comes from pPurchaseType.
        lJson.AddField("purchase_type", pPurchaseType);

        return lJson;
    }

    /// <summary>
    /// The properties expose parsed values read-only; only Parse assigns the backing fields.
    /// </summary>
    public string aStoreProductId
    {
        get
        {
            return mStoreProductId;
        }
    }

    public int aPurchasedTime
    {
        get
        {
            return mPurchasedTime;
        }
    }

    public bool aIsAlreadyPurchased
    {
        get
        {
            return mIsAlreadyPurchased;
        }
    }

    public string aDeveloperPayLoad
    {
        get
        {
            return mDeveloperPayLoad;
        }
    }

    public string aUserPayLoad
    {
        get
        {
            return mUserPayLoad;
        }
    }

    public string aPayId
    {
        get
        {
            return mPayId;
        }
    }

    public int aRestoreCount
    {
        get
        {
            return mRestoreCount;
        }
    }

    public string aPurchaseToken
    {
        get
        {
            return mPurchaseToken;
        }
    }

    public string aTransactionId
    {
        get
        {
            return mTransactionId;
        }
    }

    public string aStoreProductType
    {
        get
        {
            return mStoreProductType;
        }
    }

    public string aTransactionType
    {
        get
        {
            return mTransactionType;
        }
    }
}
