/*
 * Builds the pot in the table center as piles of chip sprites topped by a TOTAL POT bubble.
 * RefreshStack destroys the earlier piles and rebuilds one from potAmount into currentStackGo.
 * Create builds the same kind of pile for a given amount under a new parent and returns it. Both
 * turn the amount into sprite names via GetChipValues, lay out up to 60 chips on a row of
 * chipPositions, and start a small jump on each chip.
 */
using UnityEngine;
using System;

public class CenterChipStack : ChipStack {
    /// <summary>
    /// Caps the chips drawn; further values are skipped, but the bubble still shows the full
    /// amount.
    /// </summary>
    const int MAX_NUMBER_OF_CHIPS_MAIN = 60;
    
    public override void RefreshStack()
    {  
        // Destroys every pile built earlier before the new one is created.
        if (allStacks.Count > 0) {
            for (int i = 0; i < allStacks.Count; i++){
                Destroy (allStacks[i]);
            }
        }

        if (potAmount > 0) {
            currentStackGo = new GameObject ("ParentChips");
            currentStackGo.layer = 8;
            currentStackGo.transform.parent = transform;
            currentStackGo.transform.localScale = Vector3.one;
            currentStackGo.transform.localPosition = Vector3.zero;
            
            allStacks.Add (currentStackGo);
            int chipsPerLayerNumber = 0;
            int layersNumber = 0;
            int numChipsOnLayer = 9;
            // The chip count is divided as integers before the cast, so the result rounds down.
            // Examples: 8 chips give level 1, 20 chips give 20/9 = 2 plus 1, so level 3, and 27 or
            // more are capped at 4. The level selects which row of chipPositions supplies the
            // slots.
            int currentLayerLevel = (int)Math.Ceiling ((float)(GetChipValues (potAmount).Count / numChipsOnLayer)) + 1;
            if (currentLayerLevel > 4) {
                currentLayerLevel = 4;
            }

            
            int counter = 0;
            foreach (string val in GetChipValues(potAmount)){
                if(counter < MAX_NUMBER_OF_CHIPS_MAIN)
                {
                    GameObject chip = NGUITools.AddChild (currentStackGo, proto);
                    chip.transform.parent = currentStackGo.transform;
                    chip.GetComponent<UISprite> ().spriteName = val;
                    chip.transform.localScale = Vector3.one;
                    // Chips fill the chosen row's slots in order, each full row starts a layer
                    // raised by vertOffset, and a random horizontal jitter within maxHorOffset
                    // loosens the pile. The position is in world space.
                    chip.transform.position = chipPositions [currentLayerLevel] [chipsPerLayerNumber] + Vector3.up * layersNumber * vertOffset + Vector3.right * UnityEngine.Random.Range (-maxHorOffset, maxHorOffset);
                    
                    chipsPerLayerNumber++;
                    
                    // After the last slot of the row, wraps to slot 0 on the next layer up.
                    if (chipsPerLayerNumber > chipPositions [currentLayerLevel].Length - 1) {
                        chipsPerLayerNumber = 0;
                        layersNumber++;
                    }
                    
                    chip.SetActive (true);
                    // Chips on higher layers jump slightly more, adding 0.0015 per layer.
                    chip.GetComponent<Chip> ().AddToJumpAmount (0.0015f * layersNumber);
                    chip.GetComponent<Chip> ().Jump (() => {});
                    counter ++;
                }
            }
            
            GameObject bubbleCopy = NGUITools.AddChild(currentStackGo, bubble);
            bubbleCopy.SetActive (true);
            UILabel label = bubbleCopy.transform.FindChild ("Label").GetComponent <UILabel>();
            // The bubble shows the full amount, formatted by UIHudHandler.
            label.text = string.Format("TOTAL POT: {0}", UIHudHandler.ReturnPrettyChipsString (potAmount));
            
            if (currentStackGo.transform.childCount != 0) {
                var newpos = currentStackGo.transform.GetChild (currentStackGo.transform.childCount - 1).transform.position;
                newpos.y += 0.12f;
                bubbleCopy.transform.position = newpos;
            } else {
                bubbleCopy.transform.position = transform.position;
            }
        }
    }

    /// <summary>
    /// Negative amounts are drawn as their absolute value, and zero returns null. Unlike
    /// RefreshStack, the returned parent is not added to allStacks, so the caller manages its
    /// lifetime.
    /// </summary>
    public override GameObject Create(long numChips)
    {
        if (numChips < 0)
        {
            numChips = -numChips;
        }
        
        GameObject parent = new GameObject ("ParentChips");
        parent.layer = 8;
        parent.transform.parent = transform;
        parent.transform.localScale = Vector3.one;
        parent.transform.localPosition = Vector3.zero;
        
        if (numChips > 0) { 
            int chipsPerLayerNumber = 0;
            int layersNumber = 0;
            int numChipsOnLayer = 9;
            // Chooses the layout row the same way as RefreshStack, with the same round-down and
            // cap at 4.
            int currentLayerLevel = (int)Math.Ceiling ((float)(GetChipValues (numChips).Count / numChipsOnLayer)) + 1;
            if (currentLayerLevel > 4) {
                currentLayerLevel = 4;
            }
            
            int counter = 0;
            foreach (string val in GetChipValues(numChips)){
                if(counter < MAX_NUMBER_OF_CHIPS_MAIN)
                {
                    GameObject chip = NGUITools.AddChild (parent, proto);
                    chip.transform.parent = parent.transform;
                    chip.GetComponent<UISprite> ().spriteName = val;
                    chip.transform.localScale = Vector3.one;
                    chip.transform.position = chipPositions [currentLayerLevel] [chipsPerLayerNumber] + Vector3.up * layersNumber * vertOffset + Vector3.right * UnityEngine.Random.Range (-maxHorOffset, maxHorOffset);
                    
                    chipsPerLayerNumber++;
                    
                    if (chipsPerLayerNumber > chipPositions [currentLayerLevel].Length - 1) {
                        chipsPerLayerNumber = 0;
                        layersNumber++;
                    }
                    
                    chip.SetActive (true);
                    chip.GetComponent<Chip> ().AddToJumpAmount (0.0015f * (float)layersNumber);
                    chip.GetComponent<Chip> ().Jump (() => {});
                    counter ++;
                }
            }
            
            GameObject bubbleCopy = NGUITools.AddChild(parent, bubble);
            bubbleCopy.SetActive (true);
            UILabel label = bubbleCopy.transform.FindChild ("Label").GetComponent <UILabel>();
            label.text = string.Format ("TOTAL POT: {0}", UIHudHandler.ReturnPrettyChipsString (numChips));
            
            if (parent.transform.childCount != 0) {
                var newpos = parent.transform.GetChild (parent.transform.childCount - 1).transform.position;
                newpos.y += 0.12f;
                bubbleCopy.transform.position = newpos;
            } else {
                bubbleCopy.transform.position = transform.position;
            }

            return parent;
        }
        else {
            return null;}
    }
}
