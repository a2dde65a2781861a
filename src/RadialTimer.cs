/*
 * Counts down a fixed duration while enabled, draining an Image's fill from 1 to 0, and fires
 * onTimerComplete when time runs out; re-enabling restarts it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RadialTimer : MonoBehaviour
{
    public Image image;
    private float _timer;
    public float timer = 5f;
    public UnityEvent onTimerComplete;

    void Awake()
    {
        // Keeps the inspector duration, because timer itself is then used up as the remaining
        // time.
        _timer = timer;
    }

    void OnEnable()
    {
        timer = _timer;
        image.fillAmount = 1;
    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            // With a 5 s duration and 2 s elapsed, the fill is 3 / 5 = 0.6.
            if (timer > 0)
                image.fillAmount = timer / _timer;
            else
                onTimerComplete.Invoke();
        }
    }

    public void DeactivateTimer()
    {
        timer = 0;
    }
}
