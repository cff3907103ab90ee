/*
 * Holds the restore count from a completed restore response; restore_count is read without a
 * presence check and cast to int.
 */
using CombatJson;

public class PPIABRestoreComplete : PPIABValue
{
    private int mRestoreCount;

    private const string cRestoreCount = "restore_count";

    public override void Parse(JSONObject pJsonObject)
    {
        mRestoreCount = (int)pJsonObject.GetField(cRestoreCount).n;
    }

    public int aRestoreCount
    {
        get
        {
            return mRestoreCount;
        }
    }
}
