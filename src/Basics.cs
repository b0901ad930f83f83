using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour {

	// Use this for initialization
	public Transform cubeA, cubeB;
	void Start () {
		//Change settings for starting a program
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		//use moving function
		cubeA.DOMove(new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);
		DOTween.To(()=>cubeB.position, x=>cubeB.position = x, new Vector3(-2,2,0),1).SetRelative().SetLoops(-1,LoopType.Yoyo); //numbers of loop: -1 for forever
	}

}
