using System;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{

    //*************************************
    // INPUT FIELDS
    //*************************************
    public int width = 5;
    public int height = 5;
    public int score = 0;
    
    //game object to access FAB Prefabs which are placed in the scene that represents the right next block
    public GameObject queueObject;
    
    [Header("Buldings")]
    public List<GameObject> buildingPrefabs;
    
    [Header("Environment Prefabs")] 
    public GameObject stormPrefab;
    public GameObject floodingPrefab;
    
    //*************************************
    // MEMBERS
    //*************************************
    // Vector list with cardinal directions
    private Vector2[] directions = new Vector2[]{
        Vector2.up,
        Vector2.down,
        Vector2.left,
        Vector2.right
    };

    // contains the next n Blocks in the queue . 
    private LinkedList<BoardItem> nextBlocksList;
    
    // contains the current placed Blocks on the board
    // can be accessed with x,y coordinates
    private Dictionary<Vector2, BoardItem> placedBlocks;

    // list of the current floodings on the board
    private List<RoundLimitedBoardItem> floodings;

    // list of the current storms on the board
    private List<GameObject> storms;

    //the location at which a block's preview is shown
    private Vector2 lastQueueEntryPosition;

    //the location to which all blocks move when they have been previewed
    private Vector2 firstQueueEntryPosition;

    //the location at which the storage's placeholder block is
    private Vector2 storagePosition;

    // cache transforms
    private Transform blocksTrans;
    private Transform queueTrans;
    private Transform boardTrans;
    
    // Number of blocks in the queue
    private readonly int blockQueueSize = 4;
    
    // the block that is being put into the storage waiting for adjacent blocks
    private BoardItem storedBlock;
    
    // The next block that is being previewd
    private BoardItem previewedBlock;

    public static event EventHandler<GenericEventArgs<int>> boardFilledEvent;
    

    //*************************************
    // LIFECYCLE METHODS
    //*************************************
    // cache transform and initialize members
    void Awake()
    {
        boardTrans = transform;
        placedBlocks = new Dictionary<Vector2, BoardItem>();
        floodings = new List<RoundLimitedBoardItem>();
        storms = new List<GameObject>();
        nextBlocksList = new LinkedList<BoardItem>();
        queueTrans = transform.GetChild(0);
        blocksTrans = transform.GetChild(1);
    }

    // compute queue and storage positions and init the block queue
    void Start()
    {
        lastQueueEntryPosition = queueObject.transform.position;
        lastQueueEntryPosition.x--;
        lastQueueEntryPosition.y += 0.5f;

        firstQueueEntryPosition = new Vector2(lastQueueEntryPosition.x, lastQueueEntryPosition.y);
        firstQueueEntryPosition.x += (blockQueueSize - 1f);

        storagePosition = new Vector2(lastQueueEntryPosition.x, lastQueueEntryPosition.y);
        storagePosition.x--;

        
        InitBlockQueue();
    }

    //*************************************
    // CORE METHODS
    //*************************************

    public bool IsPointOccupied(Vector2 boardPoint)
    {
        return placedBlocks.ContainsKey(boardPoint);
    }

    public void PreviewNextBlock(Vector2 worldPoint)
    {
        Vector2 boardPoint = WorldToBoardPoint(worldPoint);

        //only preview if point is within the play field and not occupied
        if ((InBoardSpace(boardPoint) || OnStorageTile(boardPoint)) && !IsPointOccupied(boardPoint))
        {
            if (previewedBlock == null)
            {
                previewedBlock = nextBlocksList.Last.Value;
                previewedBlock.Throb();
                MoveQueue(Vector2.right);
            }
            previewedBlock.Teleport(boardPoint);
        }

    }

    public void UseNextBlock(Vector2 worldPoint)
    {
        Vector2 boardPoint = WorldToBoardPoint(worldPoint);
        
        //return block to queue if the storage was selected and the preview previously wasn't (it was either empty or contained a card)
        if (OnStorageTile(worldPoint))
        {
            //just put the currently previewing block into the storage if the storage was empty
            if (storedBlock == null)
            {
                storedBlock = nextBlocksList.Last.Value;
                nextBlocksList.RemoveLast();
                storedBlock.Teleport(storagePosition);
                SoundController.Instance.PlaySound(SoundController.Sounds.BlockPlacement);
                AddNewBlockToList(GetRandomBuildingObject());
                previewedBlock.CancelThrobbing();
                previewedBlock = null;
            }
            else
            {
                MoveQueue(Vector2.left);
                //save new block from preview
                BoardItem temp = storedBlock;
                //put stored block to preview field
                storedBlock = nextBlocksList.Last.Value;
                nextBlocksList.RemoveLast();
                storedBlock.Teleport(storagePosition);
                //put new block to first queue position
                temp.Teleport(firstQueueEntryPosition);
                nextBlocksList.AddLast(temp);

                if (previewedBlock != null)
                {
                    previewedBlock.CancelThrobbing();
                    previewedBlock = null;
                }
                
                SoundController.Instance.PlaySound(SoundController.Sounds.BlockPlacement);
            }
        }

        //other either:
        //1. Reset queue since tile is already occupied. But only of we actually have a doing a tile preview
        //2. Reset queue since the field is outside the board. But only of we actually have a doing a tile preview
        //3. The board has been filled - the last block was placed successfully without any preview of the next block - so is no preview block
        //4. Everything is fine and ze block is placed
        else if (IsPointOccupied(boardPoint) || !InBoardSpace(boardPoint))
        {
            if (previewedBlock != null)
            {
                MoveQueue(Vector2.left);
                previewedBlock.CancelThrobbing();
                previewedBlock.Teleport(firstQueueEntryPosition);
                previewedBlock = null;
            }
        }
        else
        {
            if (previewedBlock == null)
            {
                return;
            }

            var placedBlock = previewedBlock;
            
            //put block in position
            previewedBlock.CancelThrobbing();
            nextBlocksList.RemoveLast();
            
            placedBlock.Teleport(boardPoint);
            placedBlocks.Add(boardPoint, placedBlock);
            previewedBlock = null;
            score += placedBlock.value;
            UIController.Instance.SetScore(score);
            SoundController.Instance.PlaySound(SoundController.Sounds.BlockPlacement);
            
            //move placed block correctly into hierarchy
            placedBlock.gameObject.transform.SetParent(blocksTrans);
            AddNewBlockToList(GetRandomBuildingObject());
            
            //find blocks that can be combined and do it and update the score
            int comboScore = ResolveBuildingPlacement(placedBlock, boardPoint);
            if(comboScore > 0)
            {
                UIController.Instance.SpawnScorePopup(boardPoint, comboScore);
            }
            
            RemoveFloodings();
            TurnStormsToFloodings();
            CreateStorms();
            
            if (placedBlocks.Count == (height * width))
            {
                boardFilledEvent?.Invoke(this, new GenericEventArgs<int>(score));
            }
        }
    }

    // automatically handle board changes when a block is removed
    private void RemoveBlockFromBoard(BoardItem block)
    {
        placedBlocks.Remove(block.BoardPosition);
        block.Remove();
    }

    private BoardItem GetBlock(Vector2 boardPoint)
    {
        if (placedBlocks.ContainsKey(boardPoint))
        {
            return placedBlocks[boardPoint];
        }

        return null;
    }

    public static Vector2 WorldToBoardPoint(Vector3 worldPoint)
    {
        return new Vector2()
        {
            x = Mathf.Round(worldPoint.x),
            y = Mathf.Round(worldPoint.y)
        };
    }

    // receives an x,y position and determines if it's within the board's space
    public bool InBoardSpace(Vector2 point)
    {
        return point.x >= boardTrans.position.x
               && point.x <= boardTrans.position.x + width - 1
               && point.y >= boardTrans.position.y
               && point.y <= boardTrans.position.y + height - 1;
    }

    private bool OnStorageTile(Vector2 point)
    {
        return point.x > storagePosition.x - 0.5f && point.x < storagePosition.x + 0.5f && 
               point.y > storagePosition.y - 0.5f && point.y < storagePosition.y + 0.5f;
    }

    /// <summary>
    /// Resolves the building placement and thus the building combinations. Returns the score gained from the combinations.
    /// </summary>
    /// <returns>The building placement gained score.</returns>
    /// <param name="placedBlock">Placed block.</param>
    /// <param name="boardPoint">Board point.</param>
    private int ResolveBuildingPlacement(BoardItem placedBlock, Vector2 boardPoint)
    {
        //get the items placed adjacent to the placed block that have the same type of the placed block
        var adjacentSameTypeItems = GetAdjacentBoardItems(placedBlock);
        var adjacentBlocks = adjacentSameTypeItems.Count;
        int comboScore = 0;
        
        //if we have more than two adjacent blocks of the same type
        if (adjacentBlocks > 2)
        {
            var previousBlockType = placedBlock.type;
            
            //combining both the placed block and all the adjacent blocks (with the same block type)
            var combinedScore = 0;
            foreach (var item in adjacentSameTypeItems)
            {
                combinedScore += item.value;

                //remove from board
                RemoveBlockFromBoard(item);
            }
            
            //create new board item
            var prefab = GetNextBoardItemObject(previousBlockType);
            var nextObject = Instantiate(prefab, boardPoint, Quaternion.identity);
            nextObject.transform.SetParent(blocksTrans);
            var nextItem = nextObject.GetComponent<BoardItem>();
            nextItem.BoardPosition = boardPoint;
            placedBlocks.Add(boardPoint, nextItem);
            
            //some adjacent tiles multiplaied by the placed block
            var bonusScore = combinedScore * GetScoreMultiplikator(adjacentBlocks);
            score += combinedScore + bonusScore;
            comboScore += combinedScore + bonusScore;
            
            //update score ui
            UIController.Instance.SetScore(score);
            SoundController.Instance.PlaySound(SoundController.Sounds.Combo);
            
            //after a combination happened we must resolve any new combinations
            comboScore += ResolveBuildingPlacement(nextItem, boardPoint);
        }

        return comboScore;
    }

    /// <summary>
    /// Gets the adjacent board items of the same type by a BFS search technique
    /// </summary>
    /// <returns>The connected board items of the same type, including the start item.</returns>
    /// <param name="start">Start item.</param>
    private List<BoardItem> GetAdjacentBoardItems(BoardItem start)
    {
        List<BoardItem> items = new List<BoardItem>();
        
        //put the start item to validated items since we are starting from there
        items.Add(start);
        
        //use BFS technique in order to left out positions in case a spot in the middel is free
        Queue<BoardItem> toBeVisited = new Queue<BoardItem>();
        toBeVisited.Enqueue(start);

        while (toBeVisited.Count > 0)
        {
            //remove item from to-be-visited stack
            //then search any item of the same type that is adjacent to it, if any is found put it to the validated items and
            //put it to the to-be-visited stack again
            var current = toBeVisited.Dequeue();
            for (var i = 0; i < directions.Length; i++)
            {

                //get board item at this position, going through the directions
                var block = GetBlock(current.BoardPosition + directions[i]);

                //if there's no board item, get the next one
                if (block == null)
                {
                    continue;
                }
                //if the block has the same type we want to search the adjacent items as well
                else if (current.type == block.type)
                {
                    if (items.Contains(block) == false)
                    {
                        toBeVisited.Enqueue(block);
                        items.Add(block);
                    }
                }
            }
        }
        
        return items;
    }

    private void InitBlockQueue()
    {
        for (var i = 0; i < blockQueueSize; i++)
        {
            //create new board item
            var prefab = GetRandomBuildingObject();
            float offset = blockQueueSize - 1 - i;
            Vector2 nextBlockPosition =  lastQueueEntryPosition + new Vector2(offset, 0);
            var nextObject = Instantiate(prefab, nextBlockPosition, Quaternion.identity);
            nextObject.transform.SetParent(queueTrans);
            var nextItem = nextObject.GetComponent<BoardItem>();
            nextBlocksList.AddFirst(nextItem);
        }
    }

    private void MoveQueue(Vector2 direction)
    {
        foreach (var block in nextBlocksList)
        {
            block.Move(direction);
        }
    }

    private void AddNewBlockToList(GameObject prefab)
    {
        //add new block to queue
        var nextObject = Instantiate(prefab, lastQueueEntryPosition, Quaternion.identity);
        nextObject.transform.SetParent(queueTrans);
        var nextItem = nextObject.GetComponent<BoardItem>();
        nextItem.Shake();
        nextBlocksList.AddFirst(nextItem);
    }

    private GameObject GetRandomBuildingObject()
    {
        int decider = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 100f));
        if (decider < 65)
        {
            return buildingPrefabs[0];
        }
        else if (decider < 85)
        {
            return buildingPrefabs[1];
        }
        else if (decider < 92.5f)
        {
            return buildingPrefabs[2];
        }
        else if (decider < 97.5f)
        {
            return buildingPrefabs[3];
        }
        else if (decider < 99.75f)
        {
            return buildingPrefabs[4];
        }
        else
        {
            return buildingPrefabs[5];
        }        
    }
    
    private GameObject GetNextBoardItemObject(BoardItem.Type previousType)
    {
        switch (previousType)
        {
            case BoardItem.Type.Tree:
                return buildingPrefabs[1];
            case BoardItem.Type.Tent:
                return buildingPrefabs[2];
            case BoardItem.Type.SmallHouse:
                return buildingPrefabs[3];
            case BoardItem.Type.BigHouse:
                return buildingPrefabs[4];
            case BoardItem.Type.Village:
                return buildingPrefabs[5];
            case BoardItem.Type.Tower:
                return buildingPrefabs[6];
            case BoardItem.Type.CastleWall:
                return buildingPrefabs[7];
            default:
                return buildingPrefabs[0];
        }
    }

    private int GetScoreMultiplikator(int adjacentBlocks)
    {
        return Mathf.Max((adjacentBlocks - 3) * 2, 1);
    }

    private Vector2 GetRandomPositionOnBoard()
    {
        var x = Mathf.RoundToInt(UnityEngine.Random.Range(boardTrans.position.x, (boardTrans.position.x + width - 1)));
        var y = Mathf.RoundToInt(UnityEngine.Random.Range(boardTrans.position.y, (boardTrans.position.y + height - 1)));
        return new Vector2(x, y);
    }
    
    private Vector2[] GetRandomFreePositionsOnBoard(int count)
    {
        var positions = new Vector2[count];

        for (var i = 0; i < count;)
        {
            var position = GetRandomPositionOnBoard();
            if (placedBlocks.ContainsKey(position) == false)
            {
                positions[i] = position;
                i++;
            }
        }
        
        return positions;
    }

    private int GetNumberOfStorms()
    {
        var freeCount = width * height - placedBlocks.Count;
        int maxNumberOfStorms = (int) Math.Floor(Math.Sqrt(freeCount));
        return Mathf.RoundToInt(UnityEngine.Random.Range(0f, maxNumberOfStorms));
    }

    private void CreateStorms()
    {
        var stormCount = GetNumberOfStorms();
        var positions = GetRandomFreePositionsOnBoard(stormCount);
        
        for (var i = 0; i < stormCount; i++)
        {
            var storm = Instantiate(stormPrefab, positions[i], Quaternion.identity);
            storm.transform.SetParent(blocksTrans);
            storm.GetComponent<SpriteRenderer>().sortingOrder = height - (int) positions[i].y;
            storms.Add(storm);
        }
    }

    private void TurnStormsToFloodings()
    {
        foreach (var storm in storms)
        {
            Debug.Log("Turning storm into flooding");
            // remember position
            Vector2 position = storm.transform.position;
            
            // delete old storm
            Destroy(storm);
            
            //put new flooding to board / update storm information
            if (placedBlocks.ContainsKey(position) == false)
            {
                var obj = Instantiate(floodingPrefab, position, Quaternion.identity);
                obj.transform.SetParent(blocksTrans);
                var newlyCreated = obj.GetComponent<RoundLimitedBoardItem>();
                newlyCreated.BoardPosition = position;
                newlyCreated.currentRounds = 1;
                floodings.Add(newlyCreated);
                placedBlocks.Add(position, newlyCreated);
            }
        }
        
        //remove storms for new formation
        storms.Clear();
    }

    private void RemoveFloodings()
    {
        for (var i = floodings.Count - 1; 0 <= i ; i--)
        {
            var flooding = floodings[i];
            if (flooding.currentRounds == flooding.maxRounds)
            {
                RemoveBlockFromBoard(flooding);
                floodings.RemoveAt(i);
            }
            else
            {
                flooding.currentRounds++;
            }
        }
    }
}
