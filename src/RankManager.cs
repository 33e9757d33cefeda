/*
 * Tracks each mode's rank and progress in PlayerPrefs and draws them on the menu, the results
 * screen and the rank page. UpdateRanking adds a game's score to the selected mode's progress.
 * Reaching the current rank's cost raises the rank, resets progress and plays a popup that posts
 * ShowGameOver when it ends. Otherwise ShowGameOver is posted at once. Int events choose which
 * view to refresh, and ModeSelected sets the mode used by UpdateRanking, the results view and
 * GetRankTexture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankManager : MonoBehaviour 
{
	/// <summary>
	/// Ranks run from 0 to 9; rankCost and rankSpriteNames hold nine entries each, one per step.
	/// </summary>
	private const int MAX_RANK = 9;
	private const string EASY_RANK_KEY = "easyRank";
	private const string HARD_RANK_KEY = "hardRank";
	private const string INSANE_RANK_KEY = "insaneRank";
	private const string GODLIKE_RANK_KEY = "godlikeRank";
	private const string EASY_PROGRESS_KEY = "easyProgress";
	private const string HARD_PROGRESS_KEY = "hardProgress";
	private const string INSANE_PROGRESS_KEY = "insaneProgress";
	private const string GODLIKE_PROGRESS_KEY = "godlikeProgress";
	public GameObject newRankPopup;
	public Animator rankPopupAnimator;
	public UISprite popupRankSprite;
	public UILabel[] remainingLabels;
	public UISprite[] rankSprites;
	public UILabel[] nextInLabels;
	public UILabel resultsRemainingLabel;
	public UISprite resultsRankSprite;
	public UILabel resultsNextInLabel;
	public UISprite[] rankPageEasySprites;
	public UISprite[] rankPageHardSprites;
	public UISprite[] rankPageInsaneSprites;
	public UISprite[] rankPageGodlikeSprites;
	public Texture2D[] rankTextures;
	/// <summary>
	/// Points needed to go from rank i to rank i+1, doubling each step: rank 0 to 1 costs 100 and
	/// rank 8 to 9 costs 25600.
	/// </summary>
	private int[] rankCost = new int[]{ 100, 200, 400, 800, 1600, 3200, 6400, 12800, 25600 };
	private string[] rankSpriteNames = new string[]{"badge-civilian-bronze", "badge-civilian", "badge-civilian-gold"
	,"badge-ghost1-bronze","badge-ghost1","badge-ghost1-gold","badge-skull-bronze","badge-skull","badge-skull-gold"};
	private GameMode mode;
	/// <summary>
	/// True while the rank-up popup runs, so Update keeps its animator at real-time speed.
	/// </summary>
	private bool rankPopupActive;
	
	void Awake()
	{
		GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(GameModeListener));
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
	}

	void OnDestroy()
	{
		GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(GameModeListener));
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
	}
	
	void IntegerListener(int data, GameEvent context)
	{
		switch(context)
		{
		case GameEvent.TapToStart:
		case GameEvent.Back:
			UpdateMenuRanks(); 
			break;
		case GameEvent.ShowGameOver:
			// The results view uses the selected mode; the menu shows all four modes.
			UpdateSingleRank(resultsRemainingLabel,resultsRankSprite,resultsNextInLabel,mode);
			break;
		case GameEvent.ShowRanks:
			UpdateRankPageSprites();
			break;
		}
	}
	
	void UpdateRankPageSprites()
	{
		UpdateSpriteRow(GameMode.Easy,rankPageEasySprites);
		UpdateSpriteRow(GameMode.Hard,rankPageHardSprites);
		UpdateSpriteRow(GameMode.Insane,rankPageInsaneSprites);
		UpdateSpriteRow(GameMode.Godlike,rankPageGodlikeSprites);
	}
	
	void UpdateSpriteRow(GameMode mode, UISprite[] sprites)
	{
		int modeRank = GetRank(mode);
		for(int i = 0; i < sprites.Length; i++)
		{
			// Badges below the mode's rank are white and the rest black; at rank 3, the first
			// three sprites are lit.
			sprites[i].color = i < modeRank?Color.white:Color.black;
		}
	}
	
	void UpdateMenuRanks()
	{
		// Array slots 0 to 3 map to Easy, Hard, Insane and Godlike in that order.
		UpdateSingleRank(remainingLabels[0],rankSprites[0],nextInLabels[0],GameMode.Easy);
		UpdateSingleRank(remainingLabels[1],rankSprites[1],nextInLabels[1],GameMode.Hard);
		UpdateSingleRank(remainingLabels[2],rankSprites[2],nextInLabels[2],GameMode.Insane);
		UpdateSingleRank(remainingLabels[3],rankSprites[3],nextInLabels[3],GameMode.Godlike);
	}
	
	void UpdateSingleRank(UILabel remainingLabel, UISprite rankSprite, UILabel nextInLabel, GameMode mode)
	{
		int rank = GetRank(mode);
		remainingLabel.text = GetRemainingForRank(mode).ToString();
		rankSprite.spriteName = GetRankSpriteName(rank);
		// Black and white both carry alpha 1, so assigning a color also replaces alpha; the alpha
		// is saved here and restored below.
		float tempAlpha = rankSprite.alpha;

		if(rank == 0) 
			rankSprite.color = Color.black;
		else
			rankSprite.color = Color.white;

		// At the top rank there is nothing left to earn, so the remaining and next-in labels are
		// turned off.
		if(rank >= MAX_RANK)
		{
			nextInLabel.gameObject.SetActive(false);
			remainingLabel.gameObject.SetActive(false);
		}

		rankSprite.alpha = tempAlpha;
		if(rank > MAX_RANK)
			nextInLabel.alpha = 0.0f;
	}
	
	void GameModeListener(GameMode mode, GameEvent context)
	{
		if(context == GameEvent.ModeSelected) this.mode = mode;
	}
	
	string GetRankSpriteName(int rank)
	{
		// Sprites are one-based: rank 1 uses index 0 and rank 9 uses index 8. Rank 0 also gets the
		// first sprite, and higher ranks clamp to the last.
		rank--;
		if(rank >= 0 && rank < rankSpriteNames.Length)
			return rankSpriteNames[rank];
		else if(rank >= rankSpriteNames.Length)
			return rankSpriteNames[rankSpriteNames.Length-1];
		else
			return rankSpriteNames[0];
	}
	
	public void UpdateRanking(int score)
	{
		int rank = GetRank(mode);
		int progress = GetProgress(mode);
		if(rank < MAX_RANK)
		{
			// At most one rank is gained per call, and points above the cost are dropped because
			// progress resets to 0. For example, progress 80 plus score 50 at rank 0 gives 130 ≥
			// 100, so the rank becomes 1 and progress 0.
			if(progress + score >= rankCost[rank])
			{
				rank++;
				SetRank(rank);
				SetProgress(0);
				
				
				// The popup coroutine posts ShowGameOver when it finishes, so it is not posted
				// here.
				StartCoroutine(ShowRankPopup(rank));
			}
			else
			{
				SetProgress(progress + score);
				GameEventDispatcher<int>.Post(0,GameEvent.ShowGameOver);
			}
		}
		
		else GameEventDispatcher<int>.Post(0,GameEvent.ShowGameOver);
	}
	
	/// <summary>
	/// SetRank and SetProgress write only to the selected mode's key; a mode outside the four
	/// writes nothing.
	/// </summary>
	void SetRank(int rank)
	{
		switch(mode)
		{
		case GameMode.Easy:
			PlayerPrefs.SetInt(EASY_RANK_KEY, rank);
			break;
		case GameMode.Hard:
			PlayerPrefs.SetInt(HARD_RANK_KEY, rank);
			break;
		case GameMode.Insane:
			PlayerPrefs.SetInt(INSANE_RANK_KEY, rank);
			break;
		case GameMode.Godlike:
			PlayerPrefs.SetInt(GODLIKE_RANK_KEY, rank);
			break;
		}
	}
	
	void SetProgress(int progress)
	{
		switch(mode)
		{
		case GameMode.Easy:
			PlayerPrefs.SetInt(EASY_PROGRESS_KEY, progress);
			break;
		case GameMode.Hard:
			PlayerPrefs.SetInt(HARD_PROGRESS_KEY, progress);
			break;
		case GameMode.Insane:
			PlayerPrefs.SetInt(INSANE_PROGRESS_KEY, progress);
			break;
		case GameMode.Godlike:
			PlayerPrefs.SetInt(GODLIKE_PROGRESS_KEY, progress);
			break;
		}
	}
	
	/// <summary>
	/// Unset keys read as 0, and a mode outside the four also returns 0.
	/// </summary>
	public int GetProgress(GameMode gameMode)
	{
		switch(gameMode)
		{
		case GameMode.Easy:
			return PlayerPrefs.GetInt(EASY_PROGRESS_KEY);
		case GameMode.Hard:
			return PlayerPrefs.GetInt(HARD_PROGRESS_KEY);
		case GameMode.Insane:
			return PlayerPrefs.GetInt(INSANE_PROGRESS_KEY);
		case GameMode.Godlike:
			return PlayerPrefs.GetInt(GODLIKE_PROGRESS_KEY);
		default:
			return 0;
		}
	}
	
	public int GetRank(GameMode gameMode)
	{
		switch(gameMode)
		{
		case GameMode.Easy:
			return PlayerPrefs.GetInt(EASY_RANK_KEY);
		case GameMode.Hard:
			return PlayerPrefs.GetInt(HARD_RANK_KEY);
		case GameMode.Insane:
			return PlayerPrefs.GetInt(INSANE_RANK_KEY);
		case GameMode.Godlike:
			return PlayerPrefs.GetInt(GODLIKE_RANK_KEY);
		default:
			return 0;
		}
	}
	
	public int GetRemainingForRank(GameMode mode)
	{
		int rank = GetRank(mode);
		if(rank < MAX_RANK)
		{
			// Remaining is the current rank's cost minus stored progress; rank 2 with 150 progress
			// gives 400 - 150 = 250. At rank 9 or above the method returns 0.
			int cost = rankCost[rank];
			switch(mode)
			{
			case GameMode.Easy:
				return cost - PlayerPrefs.GetInt(EASY_PROGRESS_KEY);
			case GameMode.Hard:
				return cost - PlayerPrefs.GetInt(HARD_PROGRESS_KEY);
			case GameMode.Insane:
				return cost - PlayerPrefs.GetInt(INSANE_PROGRESS_KEY);
			case GameMode.Godlike:
				return cost - PlayerPrefs.GetInt(GODLIKE_PROGRESS_KEY);
			}
		}
		
		return 0;
	}
	
	void Update()
	{
		if(rankPopupActive)
		{
			// Dividing by timeScale keeps the popup at normal pace while game time is scaled;
			// timeScale 0.5 gives speed 2.
			if(Time.timeScale != 1.0f)
				rankPopupAnimator.speed = 1.0f / Time.timeScale;
			else if(rankPopupAnimator.speed != 1.0f)
				rankPopupAnimator.speed = 1.0f;
		}
	}
	
	IEnumerator ShowRankPopup(int currentRank)
	{
		rankPopupActive = true;	
		
		newRankPopup.SetActive(true);
		popupRankSprite.spriteName = GetRankSpriteName(currentRank);
		
		yield return null; 
		 
		rankPopupAnimator.SetBool("ShowRankup",true);
		
		// Timing uses realtimeSinceStartup, so the 2 s show phase and the 0.8 s hide phase ignore
		// timeScale.
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 2f)
		{
			yield return null; 
		}
		
		
		rankPopupAnimator.SetBool("ShowRankup",false);
		startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < 0.8f)
		{
			yield return null; 
		}
		
		newRankPopup.SetActive(false);
		GameEventDispatcher<int>.Post(0, GameEvent.ShowGameOver);
		rankPopupActive = false;
	}
	
	public void ScrollMenuRank(int index)
	{
		for(int i = 0; i < remainingLabels.Length; i++)
		{
			// Only the entry at index becomes visible and the others get alpha 0; alpha is written
			// only when it differs.
			float a = index == i?1:0;
			if(remainingLabels[i].alpha != a)
				remainingLabels[i].alpha = a;
			if(rankSprites[i].alpha != a)
				rankSprites[i].alpha = a;
			if(nextInLabels[i].alpha != a)
				nextInLabels[i].alpha = a;
		}
	}
	
	/// <summary>
	/// Uses the same 1-based clamp as GetRankSpriteName, but returns null for
	/// rank 0.
	/// </summary>
	public Texture2D GetRankTexture()
	{
		int rank = GetRank(mode);
		rank--;
		if(rank >= 0 && rank < rankSpriteNames.Length)
			return rankTextures[rank];
		else if(rank >= rankSpriteNames.Length)
			return rankTextures[rankSpriteNames.Length-1];
		else
			return null;
	}
}
