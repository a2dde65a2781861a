/*
 * Connects the UI buttons to the shared managers reached through Global.instance: vibration,
 * sound, purchases and the platform leaderboard. Button handlers pass work to those managers, and
 * each state change ends in UpdateButton. UpdateButton redraws the vibration icon and shows or
 * hides the menu buttons according to displayMenu. It also hides the GDPR, restore-purchase and
 * leaderboard buttons every time it runs. Start expects the vibration manager to be registered in
 * Global.instance already.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GUIMan : MonoBehaviour
{
    [Header("MainMenu Scene")]
    public AspectRatioFitter AspectRatiofitter;

    [Header("All Scenes")]
    public Button vibrationBtn;
    public Sprite vibrationHighSprite;
    public Sprite vibrationLowSprite;
    public Sprite vibrationOffSprite;

    public Button themeButton;

    [Header("Game/Lose Scenes")]
    public List<GameObject> menuButtons;
    /// <summary>
    /// Starts false, so the first UpdateButton hides every entry in menuButtons until
    /// ToggleDisplayMenu is called.
    /// </summary>
    private bool displayMenu = false;

    private bool enableThemeButton = true;

    public bool checkGDPRApplicable;
    public Button gdprBtn;

    public Button restorePurcahseBtn;
    public Button leaderboardBtn;

    void Awake()
    {
        // Only the main menu assigns this fitter; on devices whose model name contains "iPad" it
        // is switched off.
        if (AspectRatiofitter != null)
            if (SystemInfo.deviceModel.Contains("iPad"))
            {
                AspectRatiofitter.enabled = false;
            }
    }

    void Start()
    {
        UpdateButton();

        // CanVibrate also forces the setting to off when haptics are unsupported, so the hidden
        // button and the stored setting agree.
        if(!Global.instance.vibration.CanVibrate() && vibrationBtn != null)
        {
            vibrationBtn.gameObject.SetActive(false);
        }
    }

    public void MenuVibrate()
    {
        if (Global.instance != null)
        {
            Global.instance.vibration.VibrateMenu();
        }
    }

    public void CycleVibration()
    {
        if (Global.instance != null)
        {
            Global.instance.vibration.CycleVibration();
            // Redraws the icon for the new setting; for example, going from high to low swaps in
            // vibrationLowSprite.
            UpdateButton();
        }
    }

    public void RestartBGM()
    {
        if (Global.instance != null)
        {
            Global.instance.sound.RestartBGM();
        }
    }

    public void ToggleDisplayMenu()
    {
        displayMenu = !displayMenu;
        UpdateButton();
    }

    public void DisplayLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    public void DisplayGDPR()
    {

    }

    public void PurchaseNoAd()
    {
        Global.instance.IAP.PurchaseNoAd();
    }

    public void RestorePurchase()
    {
        Global.instance.IAP.RestorePurchase();
    }

    void UpdateButton()
    {
        if (vibrationBtn != null && Global.instance != null)
            switch (Global.instance.vibration.vibrationSetting)
            {
                case VibrationManager.VibrationSetting.high:
                    vibrationBtn.image.sprite = vibrationHighSprite;
                    break;
                case VibrationManager.VibrationSetting.low:
                    vibrationBtn.image.sprite = vibrationLowSprite;
                    break;
                case VibrationManager.VibrationSetting.off:
                    vibrationBtn.image.sprite = vibrationOffSprite;
                    break;
            }

        // Every listed button follows displayMenu, so one toggle opens or closes the whole menu.
        if(menuButtons.Count > 0)
        {
            foreach (GameObject button in menuButtons)
                button.SetActive(displayMenu);
        }

        // These buttons are hidden on every refresh, whatever the other state.
        if (gdprBtn != null)
            gdprBtn.gameObject.SetActive(false);

        if(!enableThemeButton)
            themeButton.gameObject.SetActive(false);

        if (restorePurcahseBtn != null)
            restorePurcahseBtn.gameObject.SetActive(false);

        if(leaderboardBtn != null)
            leaderboardBtn.gameObject.SetActive(false);
    }
}
