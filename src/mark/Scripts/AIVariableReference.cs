/*
 * Holds AI tuning data as an asset: one AIType block per difficulty plus a stored typeEnum.
 * Callers get a block either from a ComputerLevel passed in or from typeEnum, then read its
 * fields.
 */
using UnityEngine;

public class AIVariableReference : ScriptableObject
{
    [System.Serializable]
	public class AIType
	{
		public bool forceDormant;
		/// <summary>
		/// These initializers are only defaults for new blocks; values saved in the asset override
		/// them.
		/// </summary>
		public float delayBeforeActions = 0.25f;
		public float rangedChance = 0.25f;
		public float trickChance = 0.25f;
		public float randomDodgeChance = 0.01f;
		public float reactionChance = 0.25f;
		public float flubChance = 0.25f;
		public float preferredMeleeDistance = 30f;
		public float perferredRangedDistance = 75f;
		public float preferredMissileDistance = 120f;
		public float attackTime = 1f;
		public float reactTime = 1f;
		public float parryTime = 15f;
		public bool boostsDuringMovement = true;
	}

    public enum AITypeEnum { Casual, Easy, Medium, Hard, Insane, None }
	
	/// <summary>
	/// Only the parameterless GetActiveAIType reads this field; the ComputerLevel overload ignores
	/// it.
	/// </summary>
	public AIVariableReference.AITypeEnum typeEnum;
    public AIVariableReference.AIType ai_Casual;

    public AIVariableReference.AIType ai_Easy;
    public AIVariableReference.AIType ai_Medium;
    public AIVariableReference.AIType ai_Hard;
    public AIVariableReference.AIType ai_Insane;
    public AIVariableReference.AIType ai_None;
	
	public AIVariableReference.AIType GetActiveAIType(ComputerLevel computerLevel)
	{
		// ComputerLevel.Normal maps to ai_Medium. Any level other than the five tested falls
		// through to ai_None.
		if (computerLevel == ComputerLevel.Casual)
		{
			return ai_Casual;
		}
		else if (computerLevel == ComputerLevel.Easy)
		{
			return ai_Easy;
		}
		else if (computerLevel == ComputerLevel.Normal)
		{
			return ai_Medium;
		}
		else if (computerLevel == ComputerLevel.Hard)
		{
			return ai_Hard;
		}
		else if (computerLevel == ComputerLevel.Insane)
		{
			return ai_Insane;
		}
		return ai_None;
	}
	
	public AIVariableReference.AIType GetActiveAIType()
	{
		AIVariableReference.AIType selectedAI = null;
		// There is no default case, so a typeEnum outside the six named values leaves selectedAI
		// null, and null is returned.
		switch (typeEnum)
		{
		case AIVariableReference.AITypeEnum.Casual:
			selectedAI = ai_Casual;
			break;
		case AIVariableReference.AITypeEnum.Easy:
			selectedAI = ai_Easy;
			break;
		case AIVariableReference.AITypeEnum.Medium:
			selectedAI = ai_Medium;
			break;
		case AIVariableReference.AITypeEnum.Hard:
			selectedAI = ai_Hard;
			break;
		case AIVariableReference.AITypeEnum.Insane:
			selectedAI = ai_Insane;
			break;
		case AIVariableReference.AITypeEnum.None:
			selectedAI = ai_None;
			break;
		}
		return selectedAI;
	}
}
