using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows how many undos are available; the button can be pressed only while there is one.
/// </summary>
public class UndoButton : MonoBehaviour
{
    public Text countText;
    public Button button;

    public void UpdateUI(int available)
    {
        countText.text = available.ToString();
        button.interactable = available > 0;
    }
}
