/*
 * Parses a JSON array into PPIABPurchase records, one per element, in array order.
 */
using System.Collections.Generic;
using CombatJson;

public class PPIABUnfinishedPurchase : PPIABValue
{
    private List<PPIABPurchase> mList;

    public PPIABUnfinishedPurchase()
    {
        mList = new List<PPIABPurchase>();
    }

    public override void Parse(JSONObject pJsonObject)
    {
        List<JSONObject> lJsonObjList = pJsonObject.list;

        // Parse appends to the list created in the constructor, so parsing twice accumulates
        // records from both arrays.
        foreach (JSONObject lJsonObj in lJsonObjList)
        {
            PPIABPurchase lPPIABPurchase = new PPIABPurchase();
            lPPIABPurchase.Parse(lJsonObj);
            mList.Add(lPPIABPurchase);
        }
    }

    public List<PPIABPurchase> aList
    {
        get
        {
            return mList;
        }
    }
}
