// GameConfig enums: GameInputType is read by name, GameRuleType by number.

public enum GameInputType
{
    Touch,
    Charge,
}

public enum GameRuleType
{
    OldRule = 0,
    NewRule = 1,
    ABTest = 2,
}
