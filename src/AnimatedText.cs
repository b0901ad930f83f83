/*
 * Wraps a UI Text so callers can set its content from a string or an integer, with a quick
 * scale-shake animation on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AnimatedText : MonoBehaviour
{
    private Text textComponent;
    private Transform trans;

    private void Awake()
    {
        textComponent = GetComponent<Text>();
        trans = GetComponent<Transform>();
    }

    /// <summary>
    /// Sets the text with specified string
    /// </summary>
    /// <param name="text">Text to display</param>
    public void SetText(string text)
    {
        textComponent.text = text;
        Shake();
    }

    /// <summary>
    /// Sets the text with specified integer value
    /// </summary>
    /// <param name="value">Value to display</param>
    public void SetText(int value)
    {
        textComponent.text = value.ToString();
        Shake();
    }

    /// <summary>
    /// Animates the score text
    /// </summary>
    private void Shake()
    {
        // Completing any running tween first keeps repeated shakes from stacking and returns the
        // scale to its resting value before the new shake.
        trans.DOComplete();
        trans.DOShakeScale(0.2f, 1, 10, 90);
    }
}
