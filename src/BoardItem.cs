using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoardItem : MonoBehaviour
{
    //*************************************
    // INPUT FIELDS
    //*************************************
    public enum Type
    {
        Tree,
        Tent,
        SmallHouse,
        MediumHouse,
        BigHouse,
        Village,
        Tower,
        CastleWall,
        Castle,
        Flooding
    }
    
    
    //*************************************
    // MEMBERS
    //*************************************

    private Transform trans;
    private Transform Trans
    {
        get
        {
            if (trans == null)
            {
                trans = GetComponent<Transform>();
            }

            return trans;
        }
    }

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer SpriteRenderer
    {
        get
        {
            if (spriteRenderer == null)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }

            return spriteRenderer;
        }
    }

    private Vector2 boardPosition;
    public Vector2 BoardPosition
    {
        get => boardPosition;
        set => boardPosition = value;
    }

    //is the game currently quitting?
    private bool isQuitting = false;

    //prevent destroy animation from showing when any instance remains quited
    private void OnApplicationQuit()
    {
        isQuitting = true;
    }

    private void OnDestroy()
    {
        if (isQuitting == false)
        {
            Trans.DOScale(0, 0.3f);
        }
    }

    //Prevents other operations on moving boardItems
    public bool isMoving = false;

    /// <summary>
    /// Move this board item by the specified direction.
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void Move(Vector3 direction)
    {
        isMoving = true;
        Trans.DOBlendableMoveBy(direction, 0.3f)
            .OnComplete(() =>
            {
                isMoving = false;
            });
    }

    /// <summary>
    /// Teleports the board item to the specified location.
    /// </summary>
    /// <param name="location">Location.</param>
    public void Teleport(Vector2 location)
    {
        boardPosition = location;
        Trans.DOMove(location, 0.3f);
    }

    public Type type;
    public int value;

    private Sequence throbSequence;
    
    /// <summary>
    /// Throb the board item and increases its sorting order.
    /// </summary>
    public void Throb()
    {
        SpriteRenderer.sortingOrder = 2;
        StartCoroutine(ThrobRoutine());
    }

    /// <summary>
    /// Stops the board item's throbbing 
    /// </summary>
    public void CancelThrobbing()
    {
        SpriteRenderer.sortingOrder = 1;
        throbSequence.Rewind();
        throbSequence.Kill();
    }

    public void Shake()
    {
       Trans.DOShakeScale(0.3f, 1, 10, 90);
    }

    public void Remove()
    {
        StartCoroutine(DestroyRoutine());
    }

    /// <summary>
    /// Plays a dissolving animation an destroys the board item game object.
    /// </summary>
    private IEnumerator DestroyRoutine()
    {
        Trans.DOKill();
        var destroyTween = Trans.DOScale(0, 0.3f);
        yield return destroyTween.WaitForCompletion();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Fades in and out and scalies board item continually.
    /// </summary>
    private IEnumerator ThrobRoutine()
    {
        throbSequence = DOTween.Sequence();
        throbSequence.Append(SpriteRenderer.DOFade(.3f, 0.5f));
        throbSequence.Join(Trans.DOScale(0.75f, 0.5f));
        yield return throbSequence.SetLoops(-1, LoopType.Yoyo);
    }
    
}
