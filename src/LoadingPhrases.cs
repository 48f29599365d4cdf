/*
 * Cycles the UILabel on the same object through Phrases, two seconds each. It restarts from the
 * first phrase each time the component is enabled and, with Loop set, begins again after the last.
 */
using UnityEngine;
using System.Collections;


public class LoadingPhrases : MonoBehaviour
{
	public bool Loop;
	private UILabel label_loadingPhrase;
	
	public string[] Phrases = new string[]
	{
		"Loading Teenpatti Tables...",
		"Mixing some fancy cocktails...",
		"Finding your matches...",
		"Stack those chips and get ready...",
		"India's largest social casino awaits..."
	};

	private int phrasePos;

	private void Awake ()
	{
		label_loadingPhrase = GetComponent<UILabel>();
	}

	private void OnEnable()
	{
		// Stopping by name before starting keeps a re-enable from running two cycles at once.
		StopCoroutine("CyclePhrasesCo");
		StartCoroutine("CyclePhrasesCo");
	}

	IEnumerator CyclePhrasesCo()
	{
		phrasePos = 0;
		while(phrasePos < Phrases.Length)
		{
			label_loadingPhrase.text = Phrases[phrasePos];
			yield return new WaitForSeconds(2f);
			phrasePos ++;
		}

		if(Loop)
		{
			StartCoroutine("CyclePhrasesCo");
		}
	}
}
