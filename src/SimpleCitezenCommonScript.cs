/*
 * Holds per-character names and skins that are set in the editor. It also maps a character index
 * to the child mesh that shows that character. Sixteen character indices map onto fourteen child
 * meshes, so some characters share a mesh and differ only by skin.
 */
using UnityEngine;

public class SimpleCitezenCommonScript : MonoBehaviour {

    //This is the referance prefab. so that only needed materials can be configured in the editor
    public SimpleCharacterProps[] simpleCitizens;

    public string GetNameById(int id)
   {
        // id must be a valid index into simpleCitizens; there is no range check here.
        return simpleCitizens[id].Name;
   }


    public static int GetChildIndexByCharacterIndex(int idx)
    {
        // Some indices share a child: 6 and 14 both give 12, and 10 and 11 both give 7. Unknown
        // indices give 0.
        switch (idx)
        {
            case 0:
                return 0;
            case 1:
                return 2;
            case 2:
                return 3;
            case 3:
                return 4;
            case 4:
                return 5;
            case 5:
                return 6;
            case 6:
                return 12;
            case 7:
                return 8;
            case 8:
                return 9;
            case 9:
                return 10;
            case 10:
                return 7;
            case 11:
                return 7;
            case 12:
                return 1;
            case 13:
                return 11;
            case 14:
                return 12;
            case 15:
                return 13;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Matches child indices 0 to 13, the range the mapping returns.
    /// </summary>
    public static int GetTotalNoOfMeshes()
    {
        return 14;
    }


    public static int GetTotalNoOfCharacters()
    {
        return 16;
    }
}
