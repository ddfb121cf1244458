/*
 * Turns game events into experience amounts and applies them to the stored Experience. Positive
 * amounts go through CommonExperienceToLevel so they can trigger level-ups, other amounts are
 * added directly, and a result below zero is stored as zero.
 */
using UnityEngine;

public class ExperienceManager : MonoBehaviour {

    public enum ExpType { kill, death, suicide, matchCompletion, KilledZombie, KilledByZombie }

    public static void SetExperince(ExpType expType) {
        int expValue = 0;

        // Each case passes its own value to GetExperienceFor, so the result always equals
        // GetExperienceFor(expType).
        switch (expType) {
            case ExpType.kill:
                expValue = GetExperienceFor(ExpType.kill);
                break;
            case ExpType.death:
                expValue = GetExperienceFor(ExpType.death);
                break;
            case ExpType.suicide:
                expValue = GetExperienceFor(ExpType.suicide);
                break;
            case ExpType.matchCompletion:
                expValue = GetExperienceFor(ExpType.matchCompletion);
                break;
            case ExpType.KilledZombie:
                expValue = GetExperienceFor(ExpType.KilledZombie);
                break;
            case ExpType.KilledByZombie:
                expValue = GetExperienceFor(ExpType.KilledByZombie);
                break;

        }

        // Example: with Experience 2, a suicide (-3) gives -1, so 0 is stored; with Experience 10
        // it stores 7.
        if (PlayerPrefsPlus.GetInt("Experience", 0) + expValue < 0) {
            PlayerPrefsPlus.SetInt("Experience", 0);
        } else {
            // KilledByZombie yields 0 and lands in the direct-add branch, leaving Experience
            // unchanged.
            if (expValue > 0) {

                CommonExperienceToLevel.IncrementExperince(expValue);
            }
            else {
                PlayerPrefsPlus.SetInt("Experience", PlayerPrefsPlus.GetInt("Experience", 0) + expValue);
            }
        }

    }

    public static void SetCustomExperince(int expToAdd) {
        // IncrementExperince ignores amounts of zero or less, so a negative expToAdd that keeps
        // the total at zero or above leaves Experience unchanged.
        if (PlayerPrefsPlus.GetInt("Experience", 0) + expToAdd < 0) {
            PlayerPrefsPlus.SetInt("Experience", 0);
        } else {
            CommonExperienceToLevel.IncrementExperince(expToAdd);

        }
    }

    public static int GetExperienceFor(ExpType expType) {
        switch (expType) {
            case ExpType.kill:
                return 25;
            case ExpType.death:
                return 5;
            case ExpType.suicide:
                return -3;
            case ExpType.matchCompletion:
                return 50;
			case ExpType.KilledZombie:
				return 5;
			case ExpType.KilledByZombie:
				return 0;
            default:
                return 0;
        }
    }

}
