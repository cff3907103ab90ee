// Map table enums; the order is the column order of the height map tables.

public enum JumpMapPlatformType
{
	Normal = 0,
	Spring = 1,
	Mud = 2,
	ConveyerLeft = 3,
	ConveyerRight = 4,
	TrapBlock = 5,
	TrapHole = 6,
	TrapSpring = 7,
	Ground = 8,
	Count = 9,

	Ground_Normal = Ground,
	MovingPlatformCount = ConveyerRight + 1,
	StaticPlatformCount = TrapSpring + 1,

	// other version's mud move types: an empty range, no such platform here
	Clean_MudMove = 100,
	Mud_RightMove = 99,
}

public enum JumpMapItemType
{
	Spring = 0,
	Slow = 1,
	ComboUp = 2,
	ComboBoost = 3,
	Barrier = 4,
	JumpBoost = 5,
	Count = 6,

	StaticItemCount = JumpBoost,
}

public enum JumpMapPlatformTrapType
{
	None,
	Block,
	Hole,
	Spring,
}

public enum JumpMapPlatformTrapEvent
{
	None = 0,
	Fall = 1,
	SuperJump = 2,
	Reaction = 3,
	Count = 4,

	// names of the platform spec table: moving is blocked while falling or super jumping
	NoEvent = None,
	OnCollisionEnter = Fall,
	OnCollisionStay = SuperJump,
	OnCollisionExit = Reaction,
}

public enum JumpMapEnvironmentEvent
{
	Snow,
	Rain,
	Waterfall,
	Count,
}
