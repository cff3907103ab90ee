// Skill table enums; the skill table cells hold these names.

public enum JumpSkillActivationType
{
    Passive,
    Active,
    Combo,
}

public enum JumpSkillMovementType
{
    Accelerated,
    AcceleratedLanding,
    Constant,
    ConstantLanding,
}

public enum JumpSkillEffectFunction
{
    None = 0,
    SkillJump = 1,
    JumpSpeedAdd = 2,
}
