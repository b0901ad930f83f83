/*
 * Builds a DOTween sequence when the scene starts: rise and rotate together, then squash, then
 * yoyo four times.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Sequences : MonoBehaviour {


public Transform target;
	// Use this for initialization
	void Start () {
		Sequence mySequence=DOTween.Sequence();
		mySequence.Append(target.DOMoveY(2,1));
		mySequence.Join(target.DORotate(new Vector3(0,135,0),1));
		mySequence.Append(target.DOScaleY(.2f,1));
		// Duration() is 2 seconds here (two appended 1-second steps), so the relative X move spans
		// the whole sequence.
		mySequence.Insert(0,target.DOMoveX(4,mySequence.Duration()).SetRelative());
		mySequence.SetLoops(4,LoopType.Yoyo);
	}

}
