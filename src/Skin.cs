/*
 * Serializable colour and sprite set for one card skin, stored in ThemeSettings.skins.
 */
using UnityEngine;

[System.Serializable]
public class Skin
{
    public Color PrimaryColor; public Color SecondaryColor;
    public bool useColors;

    public Color[] CardColors;
    public Sprite[] CardSprite;
}
