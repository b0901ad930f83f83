/*
 * Cycles the attached Text through Loading followed by zero to three dots, 0.2 s per step,
 * repeating for as long as the object is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LoadingText : MonoBehaviour
{
    private Text text;
    private bool playing;

    private void Start()
    {
        text = GetComponent<Text>();
    }

    // Deactivating the object stops the coroutine, so the next activation starts it afresh.
    private void OnDisable()
    {
        playing = false;
    }

    private void Update()
    {
        if (!playing)
            StartCoroutine(AnimationRoutine());
    }

    private IEnumerator AnimationRoutine()
    {
        playing = true;
        text.text = "Loading   ";
        yield return new WaitForSeconds(0.2f);
        text.text = "Loading.  ";
        yield return new WaitForSeconds(0.2f);
        text.text = "Loading.. ";
        yield return new WaitForSeconds(0.2f);
        text.text = "Loading...";
        yield return new WaitForSeconds(0.2f);
        playing = false;
    }
}
