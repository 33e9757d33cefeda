/*
 * Shows the stored best score for the selected mode in a label, or leaves it blank when none is
 * stored. PlayerPrefs is re-read on start, on each mode selection and on each NewBest event.
 */
using UnityEngine;

public class Best : MonoBehaviour {
	
	private UILabel label;
	private GameMode mode;
	
	void Awake()
	{
		label = GetComponent<UILabel>();
		// No mode event has arrived yet, so this first read uses the enum's default mode.
		Checkbest(false);
		
		GameEventDispatcher<bool>.AddReceiver(new GameEventListener<bool>(BoolListener));
		GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
	}

	void OnDestroy()
	{
		GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
		GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
	}

	void BoolListener(bool data, GameEvent context)
	{
		if(context == GameEvent.NewBest) Checkbest(data);
	}

	void Checkbest(bool newBest)
	{
        // The key is "bestScore" plus the mode name, e.g. "bestScoreHard"; a missing key reads as
        // 0.
        int storedScore = PlayerPrefs.GetInt("bestScore" + mode.ToString());
        // A zero score counts as no record, so the label is cleared instead of showing 0.
        if (storedScore == 0)
            label.text = string.Empty;
        else
        {
            if (newBest) label.text = storedScore.ToString();
            else label.text = storedScore.ToString();
        }
	}
	
	void ModeListener(GameMode data, GameEvent context)
	{
		if(context == GameEvent.ModeSelected) 
		{
			mode = data;
			Checkbest(false);
		}
	}
}
