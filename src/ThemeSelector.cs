/*
 * Switches the scene between a dark and a light colour scheme from the ThemeSettings asset and
 * saves the choice in PlayerPrefs under "DarkTheme" (1 dark, 0 light). UpdateUIColor flips
 * darkTheme and saves it. It then recolours the camera, the card prefab, every card in the scene
 * and each listed UI element, and swaps each Replacement pair. Awake must load the settings before
 * Start or ToggleTheme use them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThemeSelector : MonoBehaviour
{
    public Image ToggleThemeIcon;
    public Sprite nightMode, lightMode;

    [Header("Backgrounds")]
    public Image[] Backgrounds;

    [Header("UI Elements")]
    public Card CardPrefab;

    private Color _borderColor;
    private Color _glowColor;

    public Text[] TextUI;
    public Image[] ImageUI;
    public SpriteRenderer[] SpriteRenderUI;
    public TextMesh[] TextMeshUI;

    public Replacement[] Replacements;

    private Camera Camera;
    private ThemeSettings themeSettings;
    /// <summary>
    /// The scene starts in dark; dark uses PrimaryColor for the background and SecondaryColor for
    /// the UI.
    /// </summary>
    private bool darkTheme = true;

    [System.Serializable]
    public struct Replacement
    {
        public GameObject Original;
        public GameObject Replace;
    }

    void Awake()
    {
        themeSettings = Resources.Load<ThemeSettings>("ThemeSettings");
    }

    void Start()
    {
        Camera = Camera.main;
        _borderColor = CardPrefab.border.color;
        _glowColor = CardPrefab.cardDropGlow.color;

        if (PlayerPrefs.HasKey("DarkTheme"))
        {
            int saveTheme = PlayerPrefs.GetInt("DarkTheme");
            // Only a saved 0 (light) needs a switch, since the scene starts dark; with no saved
            // key the light scheme is applied as well, so a first run opens in light.
            if (darkTheme && saveTheme == 0)
            {
                UpdateUIColor(themeSettings.SecondaryColor, themeSettings.PrimaryColor);
            }
        }
        else
            UpdateUIColor(themeSettings.SecondaryColor, themeSettings.PrimaryColor);
     }

    void OnDestroy()
    {
    }

    public void ToggleTheme()
    {
        // The colours passed belong to the new scheme, because UpdateUIColor flips darkTheme
        // itself.
        if (darkTheme)
        {
            UpdateUIColor(themeSettings.SecondaryColor, themeSettings.PrimaryColor);
        }
        else
        {
            UpdateUIColor(themeSettings.PrimaryColor, themeSettings.SecondaryColor);
        }
    }

    private void UpdateUIColor(Color bgColor, Color uiColor)
    {
        darkTheme = !darkTheme;

        PlayerPrefs.SetInt("DarkTheme", darkTheme ? 1 : 0);

        if (ToggleThemeIcon != null)
            ToggleThemeIcon.sprite = darkTheme ? lightMode : nightMode;

        Camera.backgroundColor = bgColor;

        // Changing the prefab makes cards created later use the new colours; cards already in the
        // scene are updated in the loop below.
        CardPrefab.border.color = bgColor;
        CardPrefab.cardDropGlow.color = uiColor;

        foreach (Card card in FindObjectsOfType<Card>())
        {
            if (card.border != null)
                card.border.color = bgColor;

            card.cardDropGlow.color = uiColor;
        }

        SetGraphicColor(Backgrounds, bgColor);
        SetGraphicColor(TextUI, uiColor);
        SetGraphicColor(ImageUI, uiColor);

        foreach (SpriteRenderer srUI in SpriteRenderUI)
        {
            Color tempColor = uiColor;
            // Keeps each element's own alpha so faded items stay faded; only the RGB part follows
            // the theme.
            tempColor.a = srUI.color.a;
            srUI.color = tempColor;
        }

        foreach (TextMesh textMeshUI in TextMeshUI)
        {
            Color tempColor = uiColor;
            tempColor.a = textMeshUI.color.a;
            textMeshUI.color = tempColor;
        }

        foreach (Replacement rUI in Replacements)
        {
            // Original objects show in the dark scheme and their replacements in the light one.
            rUI.Original.SetActive(darkTheme);
            rUI.Replace.SetActive(!darkTheme);
        }
    }

    private void SetGraphicColor(Graphic[] graphicList, Color color)
    {
        foreach (Graphic graphicUI in graphicList)
        {
            Color tempColor = color;
            tempColor.a = graphicUI.color.a;
            graphicUI.color = tempColor;
        }
    }
}
