/*
 * Static tables that map a map index or game-type index to a display name or scene name;
 * GetMapsLength and GetGameTypesLenght give the number of entries to offer. Out-of-range map
 * indices fall back to the values for index 0.
 */
using UnityEngine;

public class RoomsCommonProperties : MonoBehaviour {

    public static int GetMapsLength()
    {
        return 3;
    }
    /// <summary>
    /// The order must match GetMapEquivalentScene, so index 1 shows "Frozen Planet" and loads
    /// "test_2".
    /// </summary>
    public static string GetMapName(int idx)
    {
        switch(idx)
        {
            case 0:
                return "Green Planet";
            case 1:
                return "Frozen Planet";
            case 2:
                return "Sci-fi Planet";
            default:
                return "Green Planet";

        }
    }
    public static string GetMapEquivalentScene(int idx)
    {
        switch (idx)
        {
            case 0:
                return "test";
            case 1:
                return "test_2";
            case 2:
                return "test_3";
            default:
                return "test";

        }
    }

    public static int GetGameTypesLenght()
    {
        return 1;
    }

    public static string GetGameType(int idx)
    {
        switch (idx)
        {
            case 0:
                return "Deathmatch";
        }
        // Any index other than 0 returns "test".
        return "test";
    }

}
