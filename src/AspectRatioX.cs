using UnityEngine;

/// <summary>
/// Tells portrait screen shapes apart by width over height.
/// </summary>
public static class AspectRatioX
{
    public enum AspectRatio { Aspect3by4, Aspect9by16, Aspect9by18, Aspect9by19 }

    static readonly float[] ratios = { 3f / 4f, 9f / 16f, 9f / 18f, 9f / 19f };

    /// <summary>
    /// Picks the shape nearest to the aspect, so 9:19.5 counts as 9:19.
    /// </summary>
    public static AspectRatio GetAspectRatio(float aspect)
    {
        int nearest = 0;
        for (int i = 1; i < ratios.Length; i++)
        {
            if (Mathf.Abs(aspect - ratios[i]) < Mathf.Abs(aspect - ratios[nearest]))
            {
                nearest = i;
            }
        }
        return (AspectRatio)nearest;
    }
}
