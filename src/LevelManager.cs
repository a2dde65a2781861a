using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes. The game scene is the one made for the screen: 2_Game_X on 9:19 and taller
/// screens, 2_Game_Pad on an iPad, else 2_Game_Phone.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public void LoadGame()
    {
        if ((float)Screen.width / Screen.height <= 9f / 19f + 0.001f)
        {
            SLoadScene("2_Game_X");
        }
        else if (SystemInfo.deviceModel.Contains("iPad"))
        {
            SLoadScene("2_Game_Pad");
        }
        else
        {
            SLoadScene("2_Game_Phone");
        }
    }

    public static void SLoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
