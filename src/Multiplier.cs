using UnityEngine;

/// <summary>
/// The popup that shows a chain merge's multiplier, then removes itself.
/// </summary>
public class Multiplier : MonoBehaviour
{
    public TextMesh text;
    [Tooltip("How long the popup stays, in seconds")]
    public float lifeTime = 1f;

    public void Activate(int value)
    {
        text.text = value + " x";
        Destroy(gameObject, lifeTime);
    }
}
