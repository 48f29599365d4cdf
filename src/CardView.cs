/*
 * Lays out and paints up to four card sprites, plus optional glow sprites, for one seat. The
 * layout tables give local positions and z rotations for each card count: a fanned hand for this
 * player and a flat row for others. Show activates and places as many cards as the game type
 * needs, and UpdateView sets their sprite names from a hand. Profile popups always use the first
 * three cards in their prefab positions. Awake must run before either method, and the game type
 * read from GameModel decides the count.
 */
using UnityEngine;
using TeenPatti.Network.Packets;
using TeenPatti.Game;
using System.Collections.Generic;
public class CardView : MonoBehaviour {

	public bool IsThisPlayer = false;
    public bool IsProfilePopup = false;

    /// <summary>
    /// Read in Awake; when false, no glow sprites are looked up, so it must be set before Awake
    /// runs.
    /// </summary>
    public bool HasGlow = true;

    private GameModel gameModel;
	
	private UISprite[] cards;
    private UISprite[] glows;

    /// <summary>
    /// Layout for one card count: Positions[i] and EulerAngles[i] apply to card i, and slots beyond
    /// the count are zero and unused.
    /// </summary>
    private class CardTransforms
    {
        public Vector3[] Positions;
        public Vector3[] EulerAngles;

        public CardTransforms(Vector3[] positions, Vector3[] eulerAngles)
        {
            Positions = positions;
            EulerAngles = eulerAngles;
        }
    }

    /// <summary>
    /// This player's hand is fanned. Example: with three cards the z rotations are 15, 2 and -16
    /// degrees as the cards step right.
    /// </summary>
    private Dictionary<int, CardTransforms> cardTransformsMine = new Dictionary<int, CardTransforms>
    {
        {1, new CardTransforms(new []
                {
                    new Vector3(-106, -130, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0)                    
                },
                new []
                {
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })},
                {2, new CardTransforms(new []
                {
                    new Vector3(-117, -135, 0),
                    new Vector3(-91, -139, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0)
                },
                new []
                {
                    new Vector3(0,0,15),
                    new Vector3(0,0,-15),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })},
                {3, new CardTransforms(new []
                {
                    new Vector3(-133, -137, 0),
                    new Vector3(-109, -134, 0),
                    new Vector3(-88, -140, 0),
                    new Vector3(0, 0, 0)
                },
                new []
                {
                    new Vector3(0,0,15),
                    new Vector3(0,0,2),
                    new Vector3(0,0,-16),
                    new Vector3(0,0,0)
                })},
                {4, new CardTransforms(new []
                {
                    new Vector3(-144, -134, 0),
                    new Vector3(-118, -130, 0),
                    new Vector3(-93, -132, 0),
                    new Vector3(-70, -138, 0)
                },
                new []
                {
                    new Vector3(0,0,17),
                    new Vector3(0,0,7),
                    new Vector3(0,0,-4),
                    new Vector3(0,0,-18)
                })}
    }; 

    /// <summary>
    /// Other players' cards lie flat in a row 20 units apart, starting further left as the count
    /// grows, e.g. x = -125 for three cards and -145 for four.
    /// </summary>
    private Dictionary<int, CardTransforms> cardTransformsOthers = new Dictionary<int, CardTransforms>
    {
        {1, new CardTransforms(new []
                {
                    new Vector3(-110, -127, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0)                    
                },
                new []
                {
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })},
                {2, new CardTransforms(new []
                {
                    new Vector3(-120, -127, 0),
                    new Vector3(-100, -127, 0),
                    new Vector3(0, 0, 0),
                    new Vector3(0, 0, 0)
                },
                new []
                {
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })},
                {3, new CardTransforms(new []
                {
                    new Vector3(-125, -127, 0),
                    new Vector3(-105, -127, 0),
                    new Vector3(-85, -127, 0),
                    new Vector3(0, 0, 0)
                },
                new []
                {
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })},
                {4, new CardTransforms(new []
                {
                    new Vector3(-145, -127, 0),
                    new Vector3(-125, -127, 0),
                    new Vector3(-105, -127, 0),
                    new Vector3(-85, -127, 0)
                },
                new []
                {
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0),
                    new Vector3(0,0,0)
                })}
	}; 

	void Awake () {
        gameModel = FindObjectOfType<GameModel>();

	    // Four slots cover the largest hand. Children must be named "Cards/0" to "Cards/3" and,
	    // when glows are used, "Glows/0" to "Glows/3".
	    int num = 4;
		
		cards = new UISprite[num];
        glows = new UISprite[num];
		
		for (int i = 0; i < num; i++)
		{
			cards[i] = transform.FindChild("Cards/" + i).GetComponent<UISprite>();
            if (HasGlow)
            {
                glows[i] = transform.FindChild("Glows/" + i).GetComponent<UISprite>();
            }
		}
	}

	string SpriteNameForCard(Card card)
	{
		// A null card is shown face down, with a back sprite that depends on whether the game is
		// ROYAL_TEENPATTI.
		if (card == null)
		{
            return gameModel.GameType == TeenPattiGameType.ROYAL_TEENPATTI ? "ROYALCARDBACK" : "CARDBACK";
		}
	
		// Sprite names are the rank text followed by the suit text, so atlas sprites must follow
		// that naming.
		string spriteName = card.rank.ToString() + card.suit.ToString();
		return spriteName;
	}
	
	public void Show(bool shouldGlow)
	{
        if (IsProfilePopup)
        {
            ShowCardsForProfile();
        }
        else
        {
            ShowCards(shouldGlow);
        }
	}
    /// <summary>
    /// Hides every card and, when present, every glow. Both show paths call this first so cards
    /// from a larger previous hand do not stay visible.
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].gameObject.SetActive(false);
        }

        if (HasGlow)
        {
            for (int i = 0; i < glows.Length; i++)
            {
                glows[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Cards per game type: 4 for BEST_OF_FOUR, 3 for the other TEENPATTI types, and 2 for
    /// IMAGINE_ONE. Any other type returns -1, so ShowCards and UpdateCards draw nothing.
    /// </summary>
    int GetNumCardsToDisplay()
    {
        switch (gameModel.GameType)
        {
            case TeenPattiGameType.BEST_OF_FOUR:
                return 4;
            case TeenPattiGameType.TEENPATTI:
            case TeenPattiGameType.MUFLIS:
            case TeenPattiGameType.ROYAL_TEENPATTI:
                return 3;
            case TeenPattiGameType.IMAGINE_ONE:
                return 2;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Shows the first three cards and keeps their current transforms.
    /// </summary>
    void ShowCardsForProfile()
    {
        Hide();
        
        for (int i = 0; i < 3; i++)
        {
            cards[i].gameObject.SetActive(true);
        }
    }

    void ShowCards(bool shouldGlow)
    {
        Hide();

        var numCardsToDisplay = GetNumCardsToDisplay();
        
        for (int i = 0; i < numCardsToDisplay; i++)
        {
            // Example: this player in a two-card game gets card 0 at (-117, -135) rotated 15
            // degrees and card 1 at (-91, -139) rotated -15 degrees.
            cards[i].transform.localPosition = IsThisPlayer ? cardTransformsMine[numCardsToDisplay].Positions[i] : cardTransformsOthers[numCardsToDisplay].Positions[i];
            cards[i].transform.localEulerAngles = IsThisPlayer ? cardTransformsMine[numCardsToDisplay].EulerAngles[i] : cardTransformsOthers[numCardsToDisplay].EulerAngles[i];
            cards[i].gameObject.SetActive(true);
        }

        // Glows reuse the card transforms so each glow sits on its card. They appear only when the
        // view has glows and the caller asks for them.
        if (HasGlow && shouldGlow)
        {
            for (int i = 0; i < numCardsToDisplay; i++)
            {
                glows[i].transform.localPosition = IsThisPlayer ? cardTransformsMine[numCardsToDisplay].Positions[i] : cardTransformsOthers[numCardsToDisplay].Positions[i];
                glows[i].transform.localEulerAngles = IsThisPlayer ? cardTransformsMine[numCardsToDisplay].EulerAngles[i] : cardTransformsOthers[numCardsToDisplay].EulerAngles[i];
                glows[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Paints slots 0 to 2 from the hand; a null card from GetCard becomes the card back.
    /// </summary>
    void UpdateCardsForProfile(TeenpattiHand newHand)
    {
        for (int i = 0; i < 3; i++)
        {
            cards[i].spriteName = SpriteNameForCard(newHand.GetCard(i));
        }
    }

    /// <summary>
    /// Repaints only the displayed count; slots beyond it keep their old sprite names and stay
    /// hidden after ShowCards.
    /// </summary>
    void UpdateCards(TeenpattiHand newHand)
    {
        var numCardsToDisplay = GetNumCardsToDisplay();

        for (int i = 0; i < numCardsToDisplay; i++)
        {
            cards[i].spriteName = SpriteNameForCard(newHand.GetCard(i));
        }
    }

    /// <summary>
    /// Routes to the profile path or the game path, as Show does, but only changes sprite names;
    /// visibility is left to Show and Hide.
    /// </summary>
    public void UpdateView(TeenpattiHand newHand)
    {
        if (IsProfilePopup)
        {
            UpdateCardsForProfile(newHand);
        }
        else
        {
            UpdateCards(newHand);
        }
    }
}
