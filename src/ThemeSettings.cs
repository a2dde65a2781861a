/*
 * ScriptableObject holding the two theme colours and the list of card skins; ThemeSelector loads
 * it from Resources by the name "ThemeSettings", and CreateAssetMenu adds it to the editor's
 * Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Resources/ThemeSettings", menuName = "Twenty48/ThemeSettings", order = 1)]
public class ThemeSettings : ScriptableObject
{
    [Header("CustomBG")]
    public Color PrimaryColor;
    public Color SecondaryColor;

    [Header("Skins")]
    public Skin[] skins;
}
