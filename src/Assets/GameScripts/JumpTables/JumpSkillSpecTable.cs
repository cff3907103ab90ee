using UnityEngine;

public class JumpSkillSpec
{
	public class SkillJumpParam
	{
		/// Base JumpUpDistance
		public int	aBaseJumpUpDistance		{ get; internal set; }
		/// Touch JumpUpDistance
		public int	aTouchJumpUpDistance	{ get; internal set; }
		/// Max Touch Count
		public int	aMaxTouchCount			{ get; internal set; }
		/// Max Jump Count
		public int	aMaxJumpCount			{ get; internal set; }
		/// Touch input time
		public int	aTouchInputTime			{ get; internal set; }
		/// JumpUp Time
		public int	aJumpUpTime				{ get; internal set; }
		/// JumpUp interval times
		public int[]	aJumpUpIntervalTimes	{ get; internal set; }

		/// JumpUpDistance by pJumpCount
		public int GetJumpUpDistance(int pJumpCount)
		{
			int			_jumpUpDistance			= aBaseJumpUpDistance + (pJumpCount-1) * aTouchJumpUpDistance;
			return		_jumpUpDistance;
		}
		
		/// JumpUpTime by pJumpCount
		public int GetTotalJumpUpTime(int pJumpCount)
		{
			return aJumpUpTime * pJumpCount;
		}
	}
	
	public class JumpSpeedAddParam
	{
		/// Jump Speed Add
		public int			aJumpSpeedAdd			{ get; internal set; }
	}
	

	public JumpSkillSpec()
	{
	}
	
	/// Idx
	public int		aIdx			{ get; internal set; }
	
	/// BalanceNumber
	public int		aBalanceNo		{ get; internal set; }
	
	/// SpecNumber
	public int		aSpecNo			{ get; internal set; }
	
	/// SpecName
	public string	aSpecName		{ get; internal set; }
	
	/// Key of Skill Label (To get local text)
	public string	aLabelKey		{ get; internal set; }

	/// Key of Skill Desc
	public string	aDescKey		{ get; internal set; }

	/// Activation Type
	public JumpSkillActivationType		aActivationType	{ get; internal set; }

	/// Movement Type
	public JumpSkillMovementType		aMovementType	{ get; internal set; }
	
	/// IsCutscene
	public bool						aIsCutscene		{ get; internal set; }
	
	/// Combo Count
	public int						aComboCount		{ get; internal set; }

	/// Duration
	public int						aDuration		{ get; internal set; }

	/// Is a movement to be ComboUp
	public bool						aIsComboUpJump	{ get; internal set; }

	/// Is a landing movement
	public bool						aIsLandingMovement	{ get; internal set; }

	/// Effect Function
	public JumpSkillEffectFunction	aEffectFunction	{ get; internal set; }

	/// Visual Handler Name
	public string					aVisualHandlerName	{ get; internal set; }
	
	/// Pre Activation Delay
	public int						aPreActivationDelay	{ get; internal set; }
	
	/// Post Activation Delay
	public int						aPostActivationDelay	{ get; internal set; }
	
	/// Casting Fx
	public AssetKey					aCastingFxAssetKey	{ get; internal set; }
	
	/// Casting Sound
	public string					aCastingSoundKey	{ get; internal set; }
	
	/// Activation Fx
	public AssetKey					aActivationFxAssetKey	{ get; internal set; }
	
	/// Activation Sound
	public string					aActivationSoundKey	{ get; internal set; }

	/// ICON
	public AssetKey					aIconAssetKey	{ get; internal set; }

	//--------------------------------------------------
	public override string ToString()
	{
		return string.Format("JumpSkillSpec<[{0}] No={1} Name={2}>",aIdx,aSpecNo,aSpecName);
	}
	
	public static void		SetUpStaticProperty()
	{
		sOnEffectFunctionDelegates		= new OnEffectFunctionDelegate[cEffectFunctionCount];
		sOnEffectFunctionDelegates[(int)JumpSkillEffectFunction.None]		= _OnEffectFunction_None;
		sOnEffectFunctionDelegates[(int)JumpSkillEffectFunction.SkillJump]	= _OnEffectFunction_SkillJump;
		sOnEffectFunctionDelegates[(int)JumpSkillEffectFunction.JumpSpeedAdd]	= _OnEffectFunction_JumpSpeedAdd;
	}
	
	public const int								cEffectFunctionCount			= 3;
	// array of item function delegates
	static private OnEffectFunctionDelegate[]		sOnEffectFunctionDelegates;

	public SkillJumpParam				aSkillJumpParam;
	public JumpSpeedAddParam			aJumpSpeedAddParam;
	
	private delegate void			OnEffectFunctionDelegate(JumpSkillSpec pSpec, JumpPlayer pPlayer);
	public const int							cEffectValueCount			= 2;
	//--------------------------------------------------
	
	public void AffectPlayer(JumpPlayer pPlayer)
	{
		sOnEffectFunctionDelegates[(int)aEffectFunction].Invoke(this, pPlayer);
	}
	
	private static void		_OnEffectFunction_None(JumpSkillSpec pSpec, JumpPlayer pPlayer)
	{
	}
	
	private static void		_OnEffectFunction_SkillJump(JumpSkillSpec pSpec, JumpPlayer pPlayer)
	{
		pPlayer.aJumpObject.SkillJump(pSpec);
	}

	private static void		_OnEffectFunction_JumpSpeedAdd(JumpSkillSpec pSpec, JumpPlayer pPlayer)
	{
		if (pPlayer.aJumpObject.aPassiveJumpSpeedAdd < pSpec.aJumpSpeedAddParam.aJumpSpeedAdd)
			pPlayer.aJumpObject.aPassiveJumpSpeedAdd		= pSpec.aJumpSpeedAddParam.aJumpSpeedAdd;
	}
}
