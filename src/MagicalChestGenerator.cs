using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SandLGenration))]
public class MagicalChestGenerator : MonoBehaviour {

    public GameObject magicalChestPrefab; // this is the prefab we will instantiate

    public static MagicalChestGenerator Instance;
    SandLGenration sandLGeneration; // this is a reference to the sand-locke generation
    internal List<Transform> chests; // we will keep track of all the magical chests that we create
    [SerializeField]
    internal int[] chestPlaces; // at what place should chests spawn at

    internal Animator[] chestAnimations;
    internal ParticleSystem[] chestRays;
    public bool randomizeChest = true;
    public int totalChest = 15;
    void Awake()
    {
        Instance = this;
        // This overrides the Inspector value: no chests unless chests are wanted or the game is
        // multiplayer, and 8 when they are.
        if (!GlobalProperties.wantToGenerateChest && !GlobalProperties.isMultiplayer
            && !GlobalProperties.isFakeMultiplayer)
        {
            totalChest = 0;
        }
        else
        {
            totalChest = 8;
        }
    }
	// Use this for initialization
	void Start () {
        InitializeChestPlaces(); // we need to know what number chests we would like to instantiate and where
        sandLGeneration = GetComponent<SandLGenration>(); // get a reference to the sand-locke generation
        
        // Chests appear only one second after Start. Until then, chests is empty and
        // EnableChestAtPosition does nothing.
        StartCoroutine(PlaceMagicalChestByDelay());
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
    // this function will check if the given stair is a position where a magical chest should spawn
    public bool IsMagicalChestAtPosition(int position)
    {
        for (int i = 0; i < chestPlaces.Length; ++i)
            if (chestPlaces[i] == position)
                return true;

        return false;
    }

    // this function will set the chest at the specified number to active, and deactivate the others
    public void EnableChestAtPosition(int position)
    {
        // Every chest is switched, so at most the one on this stair stays visible.
        for (int i = 0; i < chests.Count; ++i)
            chests[i].gameObject.SetActive(chestPlaces[i] == position);
    }

    public void OpenChest(int chestNoToOpen)
    {
        int _index = GetChestIndex(chestNoToOpen);
        if(_index >= 0)
        {
            chestAnimations[_index].SetTrigger("Open");
            chestRays[_index].Play();
        }
    }

    public void CloseChest(int chestNoToClose)
    {
        int _index = GetChestIndex(chestNoToClose);
        if (_index >= 0)
        {
            chestAnimations[_index].SetTrigger("Close");
            chestRays[_index].Stop();
        }
    }
    public Vector3 GetChestPos(int stairNo)
    {
        int _index = GetChestIndex(stairNo);

        if (_index >= 0)
        {
            return chests[_index].position;
        }

        // Vector3.zero stands for "no chest on this stair", so callers cannot tell it apart from a
        // chest at the origin.
        return Vector3.zero;
    }
    // this function will initialize the places where chests should spawn
    void InitializeChestPlaces()
    {
        chests = new List<Transform>(); // initialize the container storing all the chests we will instantiate
		if (!randomizeChest) {
			chestPlaces = new int[] { 7, 8, 14, 18, 23, 30, 33, 37, 43, 47, 52, 60, 64, 70, 75, 79, 84, 89, 92 }; // these are the default places where chests should spawn			

			chestAnimations = new Animator[chestPlaces.Length];
			chestRays = new ParticleSystem[chestPlaces.Length];
		} else {
			RandomizeChestPlaces();
		}

        // Runs once chestPlaces is filled, before any chest object exists.
        BoardView.instace.PlaceChest();
    }

    void RandomizeChestPlaces()
    {
        // Emptied first so GetTotalChestPlacesAfterSNL does not exclude squares taken by a
        // previous set of chests.
        chestPlaces = new int[0];

        // Only board squares 8 to 43 are counted (36 in all), minus those holding a snake, a snake
        // tail, a ladder or a ladder tail, so the random draw below has enough free squares. chestPlaces was just
        // emptied, so earlier chests are not counted here.
        totalChest = Mathf.Clamp(totalChest, 0, GetTotalChestPlacesAfterSNL());

        chestPlaces = new int[totalChest];

        chestAnimations = new Animator[chestPlaces.Length];
        chestRays = new ParticleSystem[chestPlaces.Length];

        // When resuming, the stored seed is reused so the same chest squares come back. A new game
        // draws a fresh seed from 1 to 999 and stores it.
        if (!GlobalProperties.isResumingGame)
        {
            GameManager.Instance.chestPowerDataTemplate.chestSeed = SNLRandom.Range(1, 1000);
        }

        SNLRandom.SetSeed(GameManager.Instance.chestPowerDataTemplate.chestSeed);
        for (int i = 0; i < totalChest; i++)
        {
            int _chestPlace;

            _chestPlace = SNLRandom.Range(1, 45);
            // Redraw until the square is free. The unfilled entries of chestPlaces are still 0 and
            // squares below 8 are rejected, so those zeros never block a draw. Squares already
            // picked are rejected, so no square gets two chests.
            while (!IsCorrectChestPlace(_chestPlace))
            {
                _chestPlace = SNLRandom.Range(1, 45);
            }

            chestPlaces[i] = _chestPlace;
        }
    }

    int GetTotalChestPlacesAfterSNL()
    {
        int _validChest = 36;
        for (int i = 8; i < 44; i++)
        {
            if (SandLGenration.Instance.CheckForSnakePostion(i) > 0 || SandLGenration.Instance.CheckForLadderPostion(i) > 0
                || IsMagicalChestAtPosition(i) || i < 8 || SandLGenration.Instance.CheckForSnakeTailPostion(i) > 0
                || SandLGenration.Instance.CheckForLadderTailPostion(i) > 0)
            {
                _validChest--;
            }
        }

        return _validChest;
    }

    bool IsCorrectChestPlace(int no)
    {
        if (SandLGenration.Instance.CheckForSnakePostion(no) > 0 || SandLGenration.Instance.CheckForLadderPostion(no) > 0
            || IsMagicalChestAtPosition(no) || no < 8 || SandLGenration.Instance.CheckForSnakeTailPostion(no) > 0 || SandLGenration.Instance.CheckForLadderTailPostion(no) > 0)
        {
            return false;
        }
        return true;
    }

    void PlaceMagicalChest()
    {
        for(int i = 0; i < chestPlaces.Length; ++i) // for every chest we would like to instantiate
        {
            GameObject _chest = (GameObject)Instantiate(magicalChestPrefab); // instantiate the chest
            // chests, chestAnimations and chestRays share indexes with chestPlaces, so
            // GetChestIndex results work for all four.
            chests.Add(_chest.transform);
            chestAnimations[i] = _chest.GetComponentInChildren<Animator>();
            // The position is read before parenting and set again after it, so the new parent and
            // rotation do not move the chest away from this anchor.
            Vector3 _position = sandLGeneration.Stairs[chestPlaces[i]].GetChild(4).transform.position; // take the position of the stair on which we would like it to spawn
            _chest.transform.SetParent(sandLGeneration.Stairs[chestPlaces[i]]); // make the stair the parent of the magical chest
            _chest.transform.localEulerAngles = new Vector3(-5.8f, -90, -90);
            _chest.transform.position = _position; // set the position
            chestRays[i] = _chest.GetComponentInChildren<ParticleSystem>();
            chestRays[i].Stop();
            _chest.SetActive(false); // set it to inactive
        }
    }

    /// <summary>
    /// Returns the first matching index, or -1 when no chest is on that stair.
    /// </summary>
    int GetChestIndex(int stairNo)
    {
        for (int i = 0; i < chestPlaces.Length; i++)
        {
            if (stairNo == chestPlaces[i])
            {
                return i;
            }
        }

        return -1;
    }

    IEnumerator PlaceMagicalChestByDelay()
    {
        yield return new WaitForSeconds(1);
        PlaceMagicalChest();
    }
}
