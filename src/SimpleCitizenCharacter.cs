/*
 * Applies a chosen character and skin to a model that has several child meshes. SetCharacter puts
 * the skin material on baseMesh, hides the first 14 children, shows the child picked through
 * GetChildIndexByCharacterIndex and gives it the same skin. The object needs the
 * SimpleCitezenCommonScript component and at least 14 children.
 */
using UnityEngine;

public class SimpleCitizenCharacter : MonoBehaviour {

    public SkinnedMeshRenderer baseMesh;
    private SimpleCitezenCommonScript simpleCitezenCommonScript;

    void Awake()
    {
        simpleCitezenCommonScript = GetComponent<SimpleCitezenCommonScript>();
        
    }

    public void SetCharacter(int CharacterIndex, int SkinIndex)
    {
        UpdateSkinAndMesh(CharacterIndex, SkinIndex);
    }

    private void UpdateSkinAndMesh(int CharacterIndex, int SkinIndex)
    {
        // The component is fetched again here, so SetCharacter also works if it runs before Awake.
        simpleCitezenCommonScript = GetComponent<SimpleCitezenCommonScript>();
        
        baseMesh.material = simpleCitezenCommonScript.simpleCitizens[CharacterIndex].Skins[SkinIndex];

        // The same index is passed as both idx and CharacterIndex.
        ActivateSpecificMesh(CharacterIndex,CharacterIndex, SkinIndex);
    }

    private void ActivateSpecificMesh(int idx,int CharacterIndex, int SkinIndex)
    {
        //deactivate all childs
        for (int i = 0; i < SimpleCitezenCommonScript.GetTotalNoOfMeshes(); i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        //activate the specific child
        transform.GetChild(SimpleCitezenCommonScript.GetChildIndexByCharacterIndex(idx)).gameObject.SetActive(true);

        // Example: character 6 with skin 1 shows child 12 and gives it Skins[1] of entry 6.
        transform.GetChild(SimpleCitezenCommonScript.GetChildIndexByCharacterIndex(idx)).GetComponent<SkinnedMeshRenderer>().material = simpleCitezenCommonScript.simpleCitizens[CharacterIndex].Skins[SkinIndex];

    }
}
