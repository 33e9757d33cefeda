/*
 * Runs a pre-round countdown in a label. On a CountDown event it shows 3, 2, 1 and then "Shoot!",
 * each for a mode-dependent step time. It then hides the label and posts FreeFlash and Start. Each
 * step resets the scale to one and Update eases it toward two. A CountDownSound event is posted
 * per step, with true only for "Shoot!".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Countdown : MonoBehaviour
{

	UILabel label;
    /// <summary>
    /// Seconds per step; the count takes four steps, so Easy lasts 4 s in all and Godlike 0.6 s.
    /// </summary>
    float countTime = 1.0f;
	
	// Use this for initialization
	void Start () 
	{
		label = GetComponent<UILabel>();
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
		label.alpha = 0;
	}

	void OnDestroy()
	{
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
	}

    void ModeListener(GameMode data, GameEvent context)
    {
        if (context == GameEvent.ModeSelected)
        {
            switch (data)
            {
                case GameMode.Easy:
                    countTime = 1.0f;
                    break;
                case GameMode.Hard:
                    countTime = 0.6f;
                    break;
                case GameMode.Insane:
                    countTime = 0.3f;
                    break;
                case GameMode.Godlike:
                    countTime = 0.15f;
                    break;
            }
        }
    }
	
	void IntegerListener(int data, GameEvent context)
	{
		switch(context)
		{
            case GameEvent.CountDown:
				// Stopping first means a repeated CountDown restarts the count from 3 instead of
				// running two counts.
				StopAllCoroutines();
				StartCoroutine(CountDownTimer());
				break;
		}
	}
	
	void Update ()
	{
		if(transform.localScale.x < 2.0f)
		{	
			// Each frame closes a quarter of the remaining gap: from 1.0 the scale goes to 1.25,
			// then 1.4375, nearing 2 without reaching it.
			float increment = (2.0f - transform.localScale.x) / 4;
			transform.localScale += new Vector3(increment,increment,increment);
		}
	}
	
	

    IEnumerator CountDownTimer()
    {
       
        label.alpha = 1;

        int i = 3;
        while (i >= 0)
        {
            if (i == 0)
            {
                label.text = "Shoot!";
                transform.localScale = Vector3.one;
                GameEventDispatcher<bool>.Post(true, GameEvent.CountDownSound);
            }
            else
            {
                label.text = i.ToString();
                transform.localScale = Vector3.one;
                GameEventDispatcher<bool>.Post(false, GameEvent.CountDownSound);
            }
            yield return new WaitForSeconds(countTime);
            i--;
        }
        label.alpha = 0;

        GameEventDispatcher<bool>.Post(false, GameEvent.FreeFlash);
        GameEventDispatcher<int>.Post(0, GameEvent.Start);
    }
}
