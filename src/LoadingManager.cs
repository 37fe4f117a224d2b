using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour {
	public Text dots_txt;
	private const int TIME_NEXT_DOT = 1;

	public string[] phrases_str; 
	public Text phrase_txt;

    /// <summary>
    /// Restarts both animations every time the screen is enabled, because coroutines stop when the
    /// object is disabled.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(DotsAnimation());
        StartCoroutine(SetPhrase());
    }

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}



	IEnumerator DotsAnimation()
	{
		while (gameObject.activeInHierarchy)
		{
			// Shows one, two, then three dots, one second apart, and repeats.
			for(int i = 0; i < 3; i ++)
			{
				switch(i)
				{
				case 0:
					dots_txt.text = ".";
					break;
				case 1:
					dots_txt.text = "..";
					break;
				case 2:
					dots_txt.text = "...";
					break;
				}
				yield return new WaitForSeconds(TIME_NEXT_DOT);
			}
		}
	}


	IEnumerator SetPhrase()
	{
		int lastidx = -1;
		while (gameObject.activeInHierarchy){
			// Seeding from the clock gives each load its own phrase order; the shared Random state
			// of the rest of the game is reseeded too.
			Random.seed = (int)System.DateTime.Now.Ticks;
			int phrase_idx = Random.Range(0,phrases_str.Length);
			// Moves to the next index, wrapping to 0, so the same phrase never shows twice in a
			// row when there are two or more phrases.
			if (phrase_idx == lastidx){
				if (phrase_idx + 1 >= phrases_str.Length){
					phrase_idx = 0;
				} else {
					phrase_idx ++;
				}
			} 
			lastidx = phrase_idx;
			phrase_txt.text = phrases_str[phrase_idx];
			yield return new WaitForSeconds(3);
		}
	}
}
