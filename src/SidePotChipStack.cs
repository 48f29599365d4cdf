/*
 * Builds the on-screen chip pile for a side pot. The amount is turned into chip sprite names by
 * GetChipValues, and each name becomes a clone of proto placed on a preset position grid, stacked
 * upward row by row with a small random sideways shift. A bubble label with the formatted amount
 * is added. RefreshStack rebuilds the pile under this object for potAmount, destroying earlier
 * ones, while Create builds a pile for a given amount and returns it. Both stop after thirty chip
 * sprites.
 */
using UnityEngine;

public class SidePotChipStack : ChipStack
{
    /// <summary>
    /// Caps the number of chip sprites per pile; the label still shows the full amount.
    /// </summary>
    private const int MAX_NUMBER_OF_CHIPS_SIDE = 30;
    public override void RefreshStack()
    {
        // Earlier piles are destroyed before rebuilding; if potAmount is zero or less, nothing new
        // is built and the pot shows no chips.
        if (allStacks.Count > 0)
        {
            for (int i=0; i<allStacks.Count; i++)
            {
                Destroy(allStacks[i]);
            }
        }

        if (potAmount > 0.0f)
        {
            currentStackGo = new GameObject("ParentChips");
            currentStackGo.layer = 8;
            currentStackGo.transform.parent = transform;
            currentStackGo.transform.localScale = Vector3.one;
            currentStackGo.transform.localPosition = Vector3.zero;

            allStacks.Add(currentStackGo);

            int chipIndex = 0;
            int row = 0;
            int chipsPerRow = 9;
            // Picks which chipPositions layout to use: the chip count is divided by 9 in integer
            // arithmetic, then 1 is added and the result capped at 4. For example, 20 chips give
            // 20 / 9 = 2, so 3 columns, and 40 chips give 4 + 1 = 5, capped to 4.
            int numberOfColumns = (int)System.Math.Ceiling((float)(GetChipValues(potAmount).Count / chipsPerRow)) + 1;
            if (numberOfColumns > 4)
                numberOfColumns = 4;

            int numberOfChipsPerStack = 0;

            foreach (string chipString in GetChipValues(potAmount))
            {
                if (numberOfChipsPerStack >= MAX_NUMBER_OF_CHIPS_SIDE)
                    break;
                
                GameObject chip = NGUITools.AddChild(currentStackGo, proto);
                chip.transform.parent = currentStackGo.transform;
                chip.GetComponent<UISprite>().spriteName = chipString;
                chip.transform.localScale = Vector3.one;
                // World position is the layout slot raised by row times vertOffset, plus a random
                // horizontal shift within plus or minus maxHorOffset.
                chip.transform.position = chipPositions[numberOfColumns][chipIndex] + ((Vector3.up * row * vertOffset) + (Vector3.right * Random.Range(-maxHorOffset, maxHorOffset)));

                chipIndex++;

                // After the last slot of the layout, indexing wraps to slot 0 and the row goes up,
                // so the next chips sit one layer higher on the same slots.
                if (chipIndex > chipPositions[numberOfColumns].Length - 1)
                {
                    chipIndex = 0;
                    row++;
                }

                chip.SetActive(true);
                chip.GetComponent<Chip>().AddToJumpAmount(0.0015f * row); // Change the amount each chip will offset from others
                chip.GetComponent<Chip>().Jump(delegate()
                {
                });

                numberOfChipsPerStack++;
            }

            // FOR THE NUMBER LABEL

            GameObject chipValueLabelGO = NGUITools.AddChild(currentStackGo, transform.FindChild("Bubble").gameObject);
            chipValueLabelGO.SetActive(true);

            UILabel chipValueLabel = chipValueLabelGO.transform.FindChild("Label").GetComponent<UILabel>();
            // Shows potAmount rather than the number of sprites drawn, so the text stays exact
            // when the pile is cut off at the cap.
            chipValueLabel.text = UIHudHandler.ReturnPrettyChipsString(potAmount);

            // The label is a clone of the Bubble child, placed at a fixed local offset to the left
            // of the pile.
            chipValueLabelGO.transform.localPosition = new Vector3(-54f, -2f, 0f);

        }
    }

    public override GameObject Create(long numChips)
    {
        // Negative amounts are drawn by their magnitude, e.g. -500 builds the same pile as 500.
        if (numChips < 0)
            numChips = - numChips;
        GameObject stack = new GameObject("ParentChips");
        stack.layer = 8;
        stack.transform.parent = transform;
        stack.transform.localScale = Vector3.one;
        stack.transform.localPosition = Vector3.zero;
        // With zero chips, no sprites or label are added and the method returns null.
        if (numChips > 0)
        {
            int chipIndex = 0;
            int row = 0;
            int chipsPerRow = 9;
            int numberOfColumns = (int)System.Math.Ceiling((float)(GetChipValues(numChips).Count / chipsPerRow)) + 1;
            if (numberOfColumns > 4)
                numberOfColumns = 4;

            int numberOfChipsPerStack = 0;

            foreach (string chipString in GetChipValues(numChips))
            {
                if (numberOfChipsPerStack >= MAX_NUMBER_OF_CHIPS_SIDE)
                    break;
                
                GameObject chip = NGUITools.AddChild(stack, proto);
                chip.transform.parent = stack.transform;
                chip.GetComponent<UISprite>().spriteName = chipString;
                chip.transform.localScale = Vector3.one;
                chip.transform.position = chipPositions[numberOfColumns][chipIndex] + ((Vector3.up * row * vertOffset) + (Vector3.right * Random.Range(-maxHorOffset, maxHorOffset)));

                chipIndex++;
                
                if (chipIndex > chipPositions[numberOfColumns].Length - 1)
                {
                    // Check before resetting chipIndex.
                    chipIndex = 0;
                    row++;
                }

                chip.SetActive(true);
                chip.GetComponent<Chip>().AddToJumpAmount(0.0015f * row); // Change the amount each chip will offset from others
                chip.GetComponent<Chip>().Jump(delegate()
                {
                });

                numberOfChipsPerStack++;
            }

            // FOR THE NUMBER LABEL

            GameObject chipValueLabelGO = NGUITools.AddChild(stack, transform.FindChild("Bubble").gameObject);
            chipValueLabelGO.SetActive(true);

            UILabel chipValueLabel = chipValueLabelGO.transform.FindChild("Label").GetComponent<UILabel>();
            chipValueLabel.text = UIHudHandler.ReturnPrettyChipsString(numChips);

            chipValueLabelGO.transform.localPosition = new Vector3(-54f, -2f, 0f);

            return stack;
        }
        return null;
    }
}
