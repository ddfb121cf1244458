/*
 * Serializable pair of a character name and its selectable skin materials.
 */
using UnityEngine;

[System.Serializable]
public class SimpleCharacterProps 
{
    public string Name;
    public Material[] Skins;

}
