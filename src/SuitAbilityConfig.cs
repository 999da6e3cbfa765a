/*
 * Asset holding the tuning values of each suit ability, with one serializable parameter class per
 * ability, plus the per-level explanation text and upgrade cost of each ability type. The two
 * lookup methods find the first SuitAbilityExplanation whose type matches. They index its array by
 * the player's current level for the given suit, using index 0 while that level is negative.
 */
using UnityEngine;
using System;

public class SuitAbilityConfig : ScriptableObject {
    public AbsorbSceneObject[] absorbSceneObject;
    public DropCollisionReduceVelocity[] dropCollisionReduceVelocity;
    public ExpandBoostTrigger[] expandBoostTrigger;
    public IncreaseBumpComboTime[] increaseBumpComboTime;
    public EnhanceCentripetalForce[] enhanceCentripetalForce;
    public UpgradeBoostMaxVelocity[] upgradeBoostMaxVelocity;
    public UpgradeMaxVelocity[] upgradeMaxVelocity;
    public IncreaseBoostTime[] increaseBoostTime;
    public UpgradeEngineTorque[] upgradeEngineTorque;
    public ExtendProtectiveCover[] extendProtectiveCover;
    public SuitAbilityExplanation[] suitAbilityExplanation;

    /// <summary>
    /// Example: a suit at level 2 returns cost[2], and a level below 0 returns cost[0]; the level
    /// must be below the array's length. With no matching entry, a new Cost is returned with a
    /// value of 0 and the default costType.
    /// </summary>
    public Cost GetSuitAbilityCost(SuitAbilityType suitAbilityType, int suitID) {
        foreach (SuitAbilityExplanation entry in suitAbilityExplanation) {
            if (entry.suitAbilityType == suitAbilityType) {
                if (SingletonClass<PlayerData2>.Singleton.SuitsLv[suitID] < 0) {
                    return entry.cost[0];
                }
                return entry.cost[SingletonClass<PlayerData2>.Singleton.SuitsLv[suitID]];
            }
        }
        return new Cost();
    }

    /// <summary>
    /// Same lookup as GetSuitAbilityCost, returning string.Empty when no entry has the requested
    /// type.
    /// </summary>
    public string GetSuitAbilityExplanation(SuitAbilityType suitAbilityType, int suitID) {
        foreach (SuitAbilityExplanation entry in suitAbilityExplanation) {
            if (entry.suitAbilityType == suitAbilityType) {
                if (SingletonClass<PlayerData2>.Singleton.SuitsLv[suitID] < 0) {
                    return entry.explanation[0];
                }
                return entry.explanation[SingletonClass<PlayerData2>.Singleton.SuitsLv[suitID]];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The initializer values in these classes are defaults; values saved in the asset replace them
    /// when it loads.
    /// </summary>
    [Serializable]
    public class AbsorbSceneObject {
        public float radius = 20f;
        public float absorbFactor = 20f;
    }

    [Serializable]
    public class DropCollisionReduceVelocity {
        public float dropRatio = 0.5f;
    }

    [Serializable]
    public class ExpandBoostTrigger {
        public float ratio = 1.5f;
    }

    [Serializable]
    public class IncreaseBumpComboTime {
        public float ratio = 2f;
    }

    [Serializable]
    public class EnhanceCentripetalForce {
        public float slideConstRatio = 1f;
        public float spinConstRatio = 1f;
        public float maxDriftAngleRatio = 1f;
        public float reducedRadiusRatio = 1f;
        public float ratioCamber = 1f;
        public float ratioDrift = 1f;
    }

    [Serializable]
    public class UpgradeBoostMaxVelocity {
        public float enhanceVelocity = 20f;
    }

    [Serializable]
    public class UpgradeMaxVelocity {
        public float enhanceVelocity = 20f;
    }

    [Serializable]
    public class IncreaseBoostTime {
        public float boostMPExpenseRatio = 1f;
    }

    [Serializable]
    public class UpgradeEngineTorque {
        public float ratio = 1f;
    }

    [Serializable]
    public class ExtendProtectiveCover {
        public float duration = 5f;
    }

    /// <summary>
    /// explanation and cost are read at the same level index, so both need an entry for every
    /// level.
    /// </summary>
    [Serializable]
    public class SuitAbilityExplanation {
        public SuitAbilityType suitAbilityType;
        public string[] explanation;
        public Cost[] cost;
    }

    [Serializable]
    public class Cost {
        public TypeOfPrice costType;
        public int value;
    }
}
