/*
 * Builds a board of card objects in columns and drives two per-frame behaviours: the timed
 * start-of-round view and random swaps of two cards. CreateGrid first calls GetImages to pick
 * distinct textures into imageList, each with a zero use count in imageUsed. It then asks
 * SelectImages for each new card's texture, so a texture goes on at most two cards. Each card's
 * resting position is kept in transforms, at the same index as cards. When isSwitching is set,
 * Update picks two different indices once and calls SwitchCards every frame until the cards
 * arrive. Clear destroys the cards and empties every list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour {
    public static Grid _instance;
    /// <summary>
    /// Finds the first Grid in the scene on first access and caches it in the static field.
    /// </summary>
    public static Grid Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<Grid>();
            }

            return _instance;
        }
    }

    // Grid Size
    private int rowSize = 5;
    public int Row { get { return rowSize; } set { rowSize = value; } }

    private int columnSize = 6;
    public int Column { get { return columnSize; } set { columnSize = value; } }

    public float startXPos = 1f;

    public float startYPos = 15f;

    public static int maxViewTime = 10;

    public static int maxTurnTime = 5;

    /// <summary>
    /// Wraps the static maxViewTime, so setting it on any Grid changes it for all of them.
    /// </summary>
    public int MaxViewTime { get { return maxViewTime; } set { maxViewTime = value; } }

    public bool isSwitching = false;

    public bool getIndex = false;

    private float cardWidth;

    // Card Matches Needed 
    public int neededMatches = 0;

    // Card/Image lists
    public List<GameObject> cards = new List<GameObject>();
    /// <summary>
    /// Each entry is the slot position of the card at the same index in cards; SwitchCards moves
    /// cards toward these entries.
    /// </summary>
    public List<Vector3> transforms = new List<Vector3>();
    public List<Texture> images = new List<Texture>();
    private List<Texture> imageList = new List<Texture>();
    /// <summary>
    /// Counts how many cards use the texture at the same index in imageList, from 0 up to 2.
    /// </summary>
    public List<byte> imageUsed = new List<byte>();


    // Timers
    public float currentViewTime = 0f;


    // Card Game Object
    public GameObject cardObject;

    // Indices of the cards being switched
    private int idx1, idx2 = 0;

    /// <summary>
    /// Row and Column start at zero, so they must be set before CreateGrid or the loops make no
    /// cards.
    /// </summary>
    private void Initialize()
    {
        cards = new List<GameObject>();
        transforms = new List<Vector3>();
        imageList = new List<Texture>();
        imageUsed = new List<byte>();

        rowSize = 0;
        columnSize = 0;
    }

    private void Awake()
    {
        Initialize();
    }

    public void SwitchCards(int index1, int index2)
    {
        // Each card moves at most Time.deltaTime * 10 units per call, about 0.17 units per frame
        // at 60 fps.
        cards[index1].transform.position = Vector3.MoveTowards(cards[index1].transform.position, transforms[index2], Time.deltaTime * 10f);
        cards[index2].transform.position = Vector3.MoveTowards(cards[index2].transform.position, transforms[index1], Time.deltaTime * 10f);

        if (cards[index1].transform.position == transforms[index2] && cards[index1].transform.position == transforms[index2]) {
            // Once the cards arrive, their new positions are stored so each slot entry now matches
            // the card that sits there.
            transforms[index1] = cards[index1].transform.position;
            transforms[index2] = cards[index2].transform.position;
            // On the next frame, Update sees this and re-arms getIndex for the next swap.
            isSwitching = false;
        }
    }

    public void CreateGrid()
    {
        // The card prefab's x scale sets the spacing between cards.
        cardWidth = cardObject.transform.localScale.x;

        // This must run before the loop, because SelectImages reads imageList and imageUsed.
        GetImages();
        float startXPos = GameManager.Instance.gm.grid.startXPos;
        float startYPos = GameManager.Instance.gm.grid.startYPos;

        // Cards are laid out column by column, top-down, so card index = column * rowSize + row.
        // For example, with a width of 1 and a start of y = 15, one column gets y = 15, 13, 11
        // ..., and the next column moves 1.5 to the right.
        for (int i = 0; i < columnSize; i++) {
            for (int j = 0; j < rowSize; j++) {
                GameObject newCard = Instantiate(cardObject, new Vector3(startXPos, startYPos, 2f), Quaternion.identity);
                cards.Add(newCard);
                int index = SelectImages();
                cards[cards.Count - 1].GetComponent<Renderer>().material.mainTexture = imageList[index];
                transforms.Add(newCard.transform.position);

                startYPos -= cardWidth + 1f;
                cards[cards.Count - 1].GetComponent<TurnCard>().isFlippedOver = true;
                // The card name copies the texture name, so the two cards that share a texture
                // share a name.
                cards[cards.Count - 1].GetComponent<TurnCard>().cardName = cards[cards.Count - 1].GetComponent<Renderer>().material.mainTexture.name;
                cards[cards.Count - 1].GetComponent<TurnCard>().cardIndex = (cards.Count - 1);
            }
            startXPos += cardWidth + 0.5f;
            startYPos = this.startYPos;
        }
        // For example, 5 x 6 = 30 cards needs 15 matches.
        neededMatches = cards.Count / 2;
    }

    private void GetImages()
    {
        // This uses integer division: 5 * 6 = 30 gives 15 distinct textures.
        int pairCount = rowSize * columnSize / 2;
        List<int> pickedIndexes = new List<int>();

        for (int i = 0; i < pairCount; i++) {
            int randIdx = Random.Range(0, images.Count);

            // It rerolls until it finds an unpicked index, so images must hold at least pairCount
            // textures or this never ends.
            if (pickedIndexes.Contains(randIdx)) {
                while (pickedIndexes.Contains(randIdx)) {
                    randIdx = Random.Range(0, images.Count);
                }
            }
            pickedIndexes.Add(randIdx);

            imageList.Add(images[randIdx]);
            imageUsed.Add(0);
        }
    }

    public void Clear()
    {
        // With no cards, the lists and sizes are left untouched.
        if (cards.Count == 0) { return; }

        for (int i = 0; i < cards.Count; i++) {
            Destroy(cards[i]);
        }
        cards.Clear();
        imageList.Clear();
        imageUsed.Clear();
        transforms.Clear();

        // The sizes go back to zero, so Row and Column must be set again before the next
        // CreateGrid.
        rowSize = 0;
        columnSize = 0;
    }

    private void Update()
    {
        // Start of round letting player view card, will flip over after "maxViewTime" time
        if (Enumerations.gameState == Enumerations.e_GameState.START) {
            // Time builds up each frame. Once it passes maxViewTime seconds, the state moves to
            // PLAY and the timer resets for the next round.
            if (currentViewTime <= maxViewTime) {
                currentViewTime += Time.deltaTime;
            }
            else {
                Enumerations.gameState = Enumerations.e_GameState.PLAY;
                currentViewTime = 0f;
            }
        }

        if (isSwitching) {
            // getIndex is true only after a frame without switching, so each swap picks its
            // indices once. Both indices start equal at 0, so the loop keeps rolling until they
            // differ, which needs at least two cards.
            if (getIndex) {
                while (idx1 == idx2) {
                    idx1 = Random.Range(0, cards.Count);
                    idx2 = Random.Range(0, cards.Count);
                }
                getIndex = false;
            }
            SwitchCards(idx1, idx2);
        }
        else {
            getIndex = true;
            idx1 = 0;
            idx2 = 0;
        }
    }

    private int SelectImages()
    {
        // It retries random indices until a texture has fewer than two uses. This ends only while
        // fewer than twice imageList.Count cards have been requested.
        int index = Random.Range(0, imageList.Count);
        bool found = false;

        if (imageUsed[index] < 2) {
            imageUsed[index]++;
            found = true;
        }
        while (imageUsed[index] >= 2 && !found) {
            index = Random.Range(0, imageList.Count);
            if (imageUsed[index] < 2) {
                imageUsed[index]++;
                found = true;
            }
        }

        return index;
    }
}
