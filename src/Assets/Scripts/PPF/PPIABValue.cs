/*
 * Abstract base that lets PPIABResponse parse any response value type polymorphically.
 */
using CombatJson;

public abstract class PPIABValue
{
    public abstract void Parse(JSONObject pJsonObject);
}
