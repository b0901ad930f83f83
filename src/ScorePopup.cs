/*
 * Shows a score as world-space text that drifts one unit upward over 0.8 s, gives a brief small
 * shake, then destroys its own GameObject; UIController starts SpawnRoutine right after
 * instantiating it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(TextMesh))]
public class ScorePopup : MonoBehaviour
{
    private Transform trans;
    private TextMesh mesh;

    private float moveDuration = 0.8f;
    private float shakeDuration = 0.15f;

    private void Awake()
    {
        trans = GetComponent<Transform>();
        mesh = GetComponent<TextMesh>();
    }

    public IEnumerator SpawnRoutine(int score)
    {
        mesh.text = "" + score;
        yield return trans.DOBlendableMoveBy(Vector2.up, moveDuration).WaitForCompletion();
        yield return trans.DOShakeScale(shakeDuration, 0.025f, 1, 0).WaitForCompletion();
        Destroy(gameObject);
    }
}
