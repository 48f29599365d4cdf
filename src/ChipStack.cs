/*
 * Draws an amount as up to four small stacks of chip sprites, with a bubble label showing the
 * total. Sprites are picked greedily from chipDenominations and laid out round-robin over stack
 * positions built in Awake from the hidden prototype chip; each new chip plays its hop.
 * RefreshStack redraws the stack for potAmount. Move lowers potAmount, redraws, builds a separate
 * stack for the moved amount with Create, and tweens it to another ChipStack's start position
 * before destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChipStack : MonoBehaviour
{
    /// <summary>
    /// At most this many chip sprites are drawn, while the bubble still shows the full amount.
    /// </summary>
    private const int MAX_NUMBER_OF_CHIPS = 15;

    /// <summary>
    /// Kept in the same order as chipSprites: the sprite at index i stands for the value at index
    /// i.
    /// </summary>
    protected int[] chipDenominations = new int[] { 10000000, 1000000, 100000, 50000, 10000, 5000, 1000, 500, 100, 50, 20, 10, 5, 1 };
    private Vector3 startPos;
    public Vector3 StartPosition
    {
        get { return startPos; }
    }

    private string[] chipSprites;

    protected float vertOffset = 0.013f;
    protected float maxHorOffset = 0.009f;

    private static System.Random rnd = new System.Random(56);

    /// <summary>
    /// The key is the number of stacks, 1 to 4. Each array holds one world position per stack,
    /// built from the prototype chip's position.
    /// </summary>
    protected Dictionary<int, Vector3[]> chipPositions;

    protected GameObject proto;
    protected GameObject bubble;
    private GameObject centreObject;

    private GameModel gameModel;

    /// <summary>
    /// Amount drawn by RefreshStack. AddToPotAmount and SetPotAmount change it without redrawing.
    /// </summary>
    protected long potAmount;

    private int id;
    public int Id
    {
        get { return id; }
    }

    protected GameObject currentStackGo;

    protected List<GameObject> allStacks = new List<GameObject>();

    public void AddToPotAmount(long amount)
    {
        this.potAmount += amount;
    }

    public void SetPotAmount(long amount)
    {
        this.potAmount = amount;
    }

    virtual protected void Awake()
    {
        chipSprites = new string[] 
        { 
            "chips_0", 
            "chips_1", 
            "chips_2", 
            "chips_3", 
            "chips_4", 
            "chips_5", 
            "chips_6", 
            "chips_7", 
            "chips_8", 
            "chips_9", 
            "chips_10", 
            "chips_11", 
            "chips_12", 
            "chips_13" 
        };

        // The prototype chip and bubble are hidden templates, cloned for every drawn stack.
        proto 					= transform.FindChild("Chip").gameObject;
        startPos 				= proto.transform.position;

        bubble = transform.FindChild("Bubble").gameObject;

		gameModel = GameObject.Find("GameModel").GetComponent<GameModel>();
		
		Vector3 protoPos = proto.transform.position;
		chipPositions = new Dictionary<int, Vector3[]>()
		{
            { 1, new[] { new Vector3(protoPos.x, protoPos.y, 0) } },
            { 2, new[] { new Vector3(protoPos.x - 0.045f, protoPos.y, 0), new Vector3(protoPos.x + 0.045f, protoPos.y, 0) } },
            { 3, new[] { new Vector3(protoPos.x - 0.045f, protoPos.y, 0), new Vector3(protoPos.x, protoPos.y - 0.045f, 0), new Vector3(protoPos.x + 0.045f, protoPos.y, 0) } },
            { 4, new[] { new Vector3(protoPos.x - 0.045f, protoPos.y, 0), new Vector3(protoPos.x - 0.015f, protoPos.y - 0.045f, 0), new Vector3(protoPos.x + 0.075f, protoPos.y - 0.045f, 0), new Vector3(protoPos.x + 0.045f, protoPos.y, 0) } }
		};
		
        Hide();
    }

    private void Hide()
    {
        proto.SetActive(false);
        bubble.SetActive(false);
    }

    protected List<string> GetChipValues(long numChips)
    {
        List<string> chipList = new List<string>();
        long remainder = numChips;
        int levelInList = 0;

        // Greedy split of the amount. E.g. 1520 gives chips_6 (1000), chips_7 (500) and chips_10
        // (20). Zero or negative amounts give an empty list.
        while (remainder > 0)
        {
            int value = chipDenominations[levelInList];
            if (value <= remainder)
            {
                chipList.Add(chipSprites[levelInList]);
                remainder -= value;
                levelInList = 0;
            }
            levelInList++;
        }
        return chipList;
    }

    public void Clear()
    {
        potAmount = 0;
        RefreshStack();
    }

    public void Move(ChipStack targetStack, long numChips, System.Action finishMoveCallback = null)
    {
        GameObject go = Create(numChips);
        potAmount -= numChips;
        // The pot is lowered and redrawn before the moved stack leaves, so the moved amount is
        // shown only by the moving stack.
        RefreshStack();;
        Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms();
        tweenParms.Prop("position", targetStack.StartPosition);
        tweenParms.Ease(Holoville.HOTween.EaseType.EaseInOutQuint);
        // The tween starts after half a second and takes one second; the callback runs before the
        // moving stack is destroyed.
        tweenParms.Delay(0.5f);
        tweenParms.OnComplete(
            delegate {
                if (finishMoveCallback != null) 
                {
                    finishMoveCallback();
                }
                if(go != null)
                {
                    Destroy(go);
                }
            });
        Holoville.HOTween.HOTween.To(go.transform, 1, tweenParms);
    }

    virtual public void RefreshStack()
    {
        if (allStacks.Count > 0)
        {
            // Earlier stacks are destroyed before a new one is built, so only the current drawing
            // stays.
            for (int i = 0; i < allStacks.Count; i++)
            {
                Destroy(allStacks[i]);
            }
        }

        if (potAmount > 0)
        {
            currentStackGo = new GameObject("ParentChips");
            currentStackGo.layer = 8;
            currentStackGo.transform.parent = transform;
            currentStackGo.transform.localScale = Vector3.one;
            currentStackGo.transform.localPosition = Vector3.zero;
            
            allStacks.Add(currentStackGo);

            int currentStackNum = 0;
            int levelNum = 0;
            int numStacksPerLevel = 9;

            // Integer division happens before Ceil, so stacks = chip count / 9 + 1, capped at 4.
            // E.g. 5 chips use one stack, 12 use two, 30 or more use four.
            float tempPotLevels = GetChipValues(potAmount).Count / numStacksPerLevel;
            int levels = ((int)(Mathf.Ceil(tempPotLevels)) + 1);
            levels = levels > 4 ? 4 : levels;

            int currentChip = 0;

            foreach (string spriteName in GetChipValues(potAmount))
            {
                if (currentChip < MAX_NUMBER_OF_CHIPS)
                {
                    GameObject chip = NGUITools.AddChild(currentStackGo, proto);
					chip.transform.parent 	= currentStackGo.transform;
                    chip.GetComponent<UISprite>().spriteName = spriteName;
					chip.transform.localScale 	= Vector3.one;
                    // Chips go round-robin over the stacks and rise by vertOffset after each full
                    // round, with a small random sideways shift. E.g. with two stacks, five chips
                    // fill stacks 0 and 1 on level 0, then 0 and 1 on level 1, then 0 on level 2.
                    chip.transform.position = chipPositions[levels][currentStackNum] + Vector3.up * levelNum * vertOffset + Vector3.right * UnityEngine.Random.Range(-maxHorOffset, maxHorOffset);
					
					currentStackNum++;
						
					if(currentStackNum > chipPositions[levels].Length - 1)
					{
						currentStackNum = 0;
                        levelNum++;
					}
					
                    chip.SetActive(true);
                    // Higher chips hop further: the step grows with the level count as it stands
                    // after this chip was placed.
                    chip.GetComponent<Chip>().AddToJumpAmount(0.0015f * levelNum);
                    chip.GetComponent<Chip>().Jump(delegate { });

                    currentChip++;
                }
            }

            GameObject bubbleStack = NGUITools.AddChild(currentStackGo, bubble);
			bubbleStack.SetActive(true);
			UILabel sum = bubbleStack.transform.FindChild("Label").GetComponent<UILabel>();
			// The bubble shows the whole pot even when only 15 chips are drawn.
			sum.text = UIHudHandler.ReturnPrettyChipsString(potAmount);

            if (currentStackGo.transform.childCount != 0)
            {
                // The bubble is placed 0.12 above the stack's last child.
                Vector3 pos = currentStackGo.transform.GetChild(currentStackGo.transform.childCount - 1).transform.position;
                pos.y += 0.12f;
                bubbleStack.transform.position = pos;
            }
            else
            {
                bubbleStack.transform.position = transform.position;
            }
		}
	}
	
	virtual public GameObject Create(long numChips)
    {
        // Unlike RefreshStack, this stack is not kept in allStacks; Move destroys it when its
        // tween ends.
        GameObject go = new GameObject("ParentChips");
        go.layer = 8;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

        if (numChips > 0)
        {
            int currentStackNum = 0;
            int levelNum = 0;
            int numStacksPerLevel = 9;

            float tempPotLevels = GetChipValues(numChips).Count / numStacksPerLevel;
            int levels = ((int)(Mathf.Ceil(tempPotLevels)) + 1);
            levels = levels > 4 ? 4 : levels;

            int currentChip = 0;

            foreach (string spriteName in GetChipValues(numChips))
            {
                if (currentChip < MAX_NUMBER_OF_CHIPS)
                {
                    GameObject chip = NGUITools.AddChild(go, proto);
                    chip.transform.parent = go.transform;
                    chip.GetComponent<UISprite>().spriteName = spriteName;
                    chip.transform.localScale = Vector3.one;
                    chip.transform.position = chipPositions[levels][currentStackNum] + Vector3.up * levelNum * vertOffset + Vector3.right * UnityEngine.Random.Range(-maxHorOffset, maxHorOffset);

                    currentStackNum++;

                    if (currentStackNum > chipPositions[levels].Length - 1)
                    {
                        currentStackNum = 0;
                        levelNum++;
                    }

                    chip.SetActive(true);
                    chip.GetComponent<Chip>().AddToJumpAmount(0.0015f * levelNum);
                    chip.GetComponent<Chip>().Jump(delegate { });

                    currentChip++;
                }
            }

            GameObject bubbleStack = NGUITools.AddChild(go, bubble);
            bubbleStack.SetActive(true);
            UILabel sum = bubbleStack.transform.FindChild("Label").GetComponent<UILabel>();
            sum.text = UIHudHandler.ReturnPrettyChipsString(numChips);

            if (go.transform.childCount != 0)
            {
                Vector3 pos = go.transform.GetChild(go.transform.childCount - 1).transform.position;
                pos.y += 0.12f;
                bubbleStack.transform.position = pos;
            }
            else
            {
                bubbleStack.transform.position = transform.position;
            }
            return go;
		}
		// With no chips, the empty parent stays under this object and null is returned.
		return null;
    }
}
