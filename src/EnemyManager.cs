/*
 * Runs target spawning for one round of a shooting game. Pools of regular, civilian, combo and
 * bonus targets are instantiated once, then moved between inactive and active lists rather than
 * created or destroyed. Game events drive it: a mode selection picks the difficulty, a countdown
 * or back event resets the pools and restarts deployment after a short wait, each counted shot may
 * add targets and shorten the spawn interval, and game over pauses everything. After enough shots,
 * Update also launches timed patterns of three moving targets, while their extra speed grows along
 * a per-mode curve.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class EnemyManager : MonoBehaviour {
	private const int COMBO_TARGET_VELOCITY = 10;
	private const int BONUS_TARGET_VELOCITY = 10;
	private const int TARGET_MAX_VELOCITY = 7;
	private const int TARGET_MIN_VELOCITY = 6;
	private const int CIVILIAN_TARGET_MAX_VELOCITY = 4;
	private const int CIVILIAN_TARGET_MIN_VELOCITY = 3;

	/// <summary>
	/// Per-mode tuning: the extra velocity scale multiplies the mode's curve, the civilian max
	/// chance and increment cap and step the civilian percentage per shot, the start and end spawn
	/// times are the pattern interval at the start and its floor, and the ramp-up rate is what each
	/// counted shot takes off that interval.
	/// </summary>
	private const float GODLIKE_EXTRA_VELOCITY_SCALE = 28.0f;
	private const int GODLIKE_PEAK_TIME = 20;
	private const int GODLIKE_CIVILIAN_MAX_CHANCE = 70;
	private const float GODLIKE_CIVILIAN_INCREMENT = 1.0f;
	private const float GODLIKE_START_SPAWN_TIME = 2.0f;
	private const float GODLIKE_END_SPAWN_TIME = 0.4f;
	private const float GODLIKE_RAMP_UP_RATE = 0.01f;

	private const float INSANE_EXTRA_VELOCITY_SCALE = 22.0f;
	private const int INSANE_PEAK_TIME = 30;
	private const int INSANE_CIVILIAN_MAX_CHANCE = 60;
	private const float INSANE_CIVILIAN_INCREMENT = 1.0f;
	private const float INSANE_START_SPAWN_TIME = 3.0f;
	private const float INSANE_END_SPAWN_TIME = 0.8f;
	private const float INSANE_RAMP_UP_RATE = 0.04f;
	
	private const float HARD_EXTRA_VELOCITY_SCALE = 16.0f;
	private const int HARD_PEAK_TIME = 40;
	private const int HARD_CIVILIAN_MAX_CHANCE = 60;
	private const float HARD_CIVILIAN_INCREMENT = 0.1f;
	private const float HARD_START_SPAWN_TIME = 4.0f;
	private const float HARD_END_SPAWN_TIME = 1f;
	private const float HARD_RAMP_UP_RATE = 0.01f;
	
	private const float EASY_EXTRA_VELOCITY_SCALE = 11.0f;
	private const int EASY_PEAK_TIME = 40;
	private const int EASY_CIVILIAN_MAX_CHANCE = 60;
	private const float EASY_CIVILIAN_INCREMENT = 0.05f;
	private const float EASY_START_SPAWN_TIME = 4.0f;
	private const float EASY_END_SPAWN_TIME = 2.0f;
	private const float EASY_RAMP_UP_RATE = 0.005f;

	/// <summary>
	/// movingChance starts at 50 and rises by 5 each time a stationary target is chosen instead,
	/// stopping once it reaches 90.
	/// </summary>
	private const int MOVING_MAX_CHANCE = 90;
	private const int MOVING_INCREMENT = 5;
	private const int SHOTS_BEFORE_CIVILIANS = 8;
	private const int FIRST_COMBO_SHOTS = 15;
	private const int FIRST_BONUS_SHOTS = FIRST_COMBO_SHOTS/3;

	/// <summary>
	/// Pool sizes are 20 regular and 20 civilian instances and one each of combo and bonus.
	/// </summary>
	private const int TARGET_COUNT = 20;
	private const int AUTO_COUNT = 1;
	private const int LAYER_INCREMENT = 10;

	public bool use3Dassets;

	public AnimationCurve easyVelocityCurve, hardVelocityCurve, insaneVelocityCurve, godlikeVelocityCurve;

	public float minSpawn, maxSpawn;
	public string targetPath, civilianTargetPath, autoTargetPath, comboTargetPath, bonusTargetPath;
	public string target3DPath, civilianTarget3DPath, bonusTarget3DPath, comboTarget3DPath;
	public Vector3[] movingSpawnPoints;
	public float killXLeft, killXRight;
	public Vector3[] spawnPoints;
	/// <summary>
	/// One timer per moving spawn point, holding seconds since that lane was last used;
	/// GetMovingSpawnPoint avoids lanes used less than a second ago.
	/// </summary>
	private float[] spawnPointTimers;

	/// <summary>
	/// Stationary spawn points that are occupied; a point goes back to inActiveSpawnPoints only
	/// when its target is freed, so it is not handed out twice meanwhile.
	/// </summary>
	private List<Vector3> activeSpawnPoints = new List<Vector3>();
	private List<Target> activeTargets, inActiveTargets;
	private List<Target> activeCivilianTargets, inActiveCivilianTargets;
	private List<Target> activeComboTargets, inActiveComboTargets;
	private List<Target> activeBonusTargets, inActiveBonusTargets;
	private List<Vector3> inActiveSpawnPoints = new List<Vector3>();
	private int layerOffset;

	private bool isPlaying;
	private float spawnTimer, spawnInterval;
	private float movingChance = 50, civilianChance = 5;

	private float extraVelocityScale;
	private int shotsFired;
	private int shotsBeforeTimedSpawn;
	private int shotsManualSpawn;
	private bool bonusSpawn = true;
	private float civilianMaxChance, civilianIncrement;
	private float rampUpRate, endSpawnTime;
	private GameMode mode = GameMode.Hard;
	private float startTime;
	private float extraVelocity;

	/// <summary>
	/// Eight pattern spawners indexed 0 to 7; each takes a direction of -1 or 1 that places its
	/// three targets on the left or the right.
	/// </summary>
	private System.Action<int>[] spawnPatterns;
	/// <summary>
	/// Targets of the current pattern still in play; CheckPattern starts a new pattern when one or
	/// none remain.
	/// </summary>
	private List<Target> activePattern;
	
	/// <summary>
	/// Builds the pattern table, the lists, the pools, the free spawn points and one timer per
	/// moving lane, and registers the event receivers only after everything they touch exists.
	/// </summary>
	void Start () {
		spawnPatterns = new System.Action<int>[8];
		spawnPatterns[0] = SpawnPattern1;
		spawnPatterns[1] = SpawnPattern2;
		spawnPatterns[2] = SpawnPattern3;
		spawnPatterns[3] = SpawnPattern4;
		spawnPatterns[4] = SpawnPattern5;
		spawnPatterns[5] = SpawnPattern6;
		spawnPatterns[6] = SpawnPattern7;
		spawnPatterns[7] = SpawnPattern8;

		activeTargets = new List<Target>();
		activeCivilianTargets = new List<Target>();
		activeComboTargets = new List<Target>();
		activeBonusTargets = new List<Target>();
		activePattern = new List<Target>();

		inActiveTargets = PopulateList(use3Dassets ? target3DPath : targetPath, TARGET_COUNT);
		inActiveComboTargets = PopulateList(use3Dassets ? comboTarget3DPath : comboTargetPath, AUTO_COUNT);
		inActiveBonusTargets = PopulateList(use3Dassets ? bonusTarget3DPath : bonusTargetPath, AUTO_COUNT);
		inActiveCivilianTargets = PopulateList(use3Dassets ? civilianTarget3DPath : civilianTargetPath, TARGET_COUNT);
		
		foreach(Vector3 spawnPoint in spawnPoints){
			inActiveSpawnPoints.Add(spawnPoint);
		}
		spawnPointTimers = new float[movingSpawnPoints.Length];
		
		GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<bool>.AddReceiver(new GameEventListener<bool>(BoolListener));	
		GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));	
	}	

	void OnDestroy() {
		GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
		GameEventDispatcher<bool>.RemoveReceiver(new GameEventListener<bool>(BoolListener));
		GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
	}
	
	/// <summary>
	/// Starts a round: clears counters, places two stationary targets, then loads the mode's
	/// tuning. For Hard, shotsBeforeTimedSpawn = 8/4 = 2 and shotsManualSpawn = 8-3 = 5, so shots 1
	/// to 5 each spawn a target directly, timed patterns begin after shot 5, and from shot 2 on
	/// each shot cuts the 4.0 s interval by 0.01 until it reaches 1.0 s.
	/// </summary>
	void StartDeploying () {
		isPlaying = true;
		spawnTimer = 0;
		shotsFired = 0;

		SpawnTarget();
		SpawnTarget();

		movingChance = 50;
		civilianChance = 5;
		startTime = Time.realtimeSinceStartup;
		bonusSpawn = true;
		
		switch(mode){
			case GameMode.Easy:
				shotsBeforeTimedSpawn = SHOTS_BEFORE_CIVILIANS+2;
				shotsManualSpawn = SHOTS_BEFORE_CIVILIANS+2;
				rampUpRate = EASY_RAMP_UP_RATE;
				endSpawnTime = EASY_END_SPAWN_TIME;
				spawnInterval = EASY_START_SPAWN_TIME;
				civilianMaxChance = EASY_CIVILIAN_MAX_CHANCE;
				civilianIncrement = EASY_CIVILIAN_INCREMENT;
				extraVelocityScale = EASY_EXTRA_VELOCITY_SCALE;
				break;
			case GameMode.Hard:
				shotsBeforeTimedSpawn = SHOTS_BEFORE_CIVILIANS/4;
				shotsManualSpawn = SHOTS_BEFORE_CIVILIANS-3;
				rampUpRate = HARD_RAMP_UP_RATE;
				endSpawnTime = HARD_END_SPAWN_TIME;
				spawnInterval = HARD_START_SPAWN_TIME;
				civilianMaxChance = HARD_CIVILIAN_MAX_CHANCE;
				civilianIncrement = HARD_CIVILIAN_INCREMENT;
				extraVelocityScale = HARD_EXTRA_VELOCITY_SCALE;
				break;
			case GameMode.Insane:
				// 8/8 is 1, so in Insane the interval starts shrinking at the first shot and
				// direct spawns stop after shot 2.
				shotsBeforeTimedSpawn = SHOTS_BEFORE_CIVILIANS/SHOTS_BEFORE_CIVILIANS;
				shotsManualSpawn = SHOTS_BEFORE_CIVILIANS/4;
				rampUpRate = INSANE_RAMP_UP_RATE;
				endSpawnTime = INSANE_END_SPAWN_TIME;
				spawnInterval = INSANE_START_SPAWN_TIME;
				civilianMaxChance = INSANE_CIVILIAN_MAX_CHANCE;
				civilianIncrement = INSANE_CIVILIAN_INCREMENT;
				extraVelocityScale = INSANE_EXTRA_VELOCITY_SCALE;
				break;
			case GameMode.Godlike:
				shotsBeforeTimedSpawn = SHOTS_BEFORE_CIVILIANS/SHOTS_BEFORE_CIVILIANS;
				shotsManualSpawn = SHOTS_BEFORE_CIVILIANS/SHOTS_BEFORE_CIVILIANS;
				rampUpRate = GODLIKE_RAMP_UP_RATE;
				endSpawnTime = GODLIKE_END_SPAWN_TIME;
				spawnInterval = GODLIKE_START_SPAWN_TIME;
				civilianMaxChance = GODLIKE_CIVILIAN_MAX_CHANCE;
				civilianIncrement = GODLIKE_CIVILIAN_INCREMENT;
				extraVelocityScale = GODLIKE_EXTRA_VELOCITY_SCALE;
				break;
		}
	}

	/// <summary>
	/// Called every frame once timed spawning is on, so patterns follow one another as soon as the
	/// last one is almost gone.
	/// </summary>
	private void CheckPattern(){
		if(activePattern.Count <= 1){
			SpawnRandomPattern();
		}
	}

	/// <summary>
	/// Non-pattern moving spawn on a lane chosen by GetMovingSpawnPoint.
	/// </summary>
	private void SpawnMovingTarget(List<Target> inActiveList, List<Target> activeList){
		// A speed between the minimum and the maximum.
		float xVelocity = Random.Range((float)TARGET_MIN_VELOCITY, TARGET_MAX_VELOCITY);
		SpawnMovingTarget(inActiveList, activeList, xVelocity, GetMovingSpawnPoint());
	}

	/// <summary>
	/// Zeroes the timers of lanes matching this position so random spawns avoid them for a second,
	/// then records the target in activePattern.
	/// </summary>
	private void SpawnMovingTargetPattern(List<Target> inActiveList, List<Target> activeList, float xVelocity, Vector3 spawnPos){
		ResetMovingSpawnPoint(spawnPos);
		SpawnMovingTarget(inActiveList, activeList, xVelocity, spawnPos, activePattern);
	}

	/// <summary>
	/// Takes the first pooled target, or does nothing when the pool is empty, so a pattern can come
	/// out with fewer than three targets. A spawn on the right (x &gt; 0) moves left: speed 6 with
	/// extraVelocity 3 at x = 9 gives -6 - 3 = -9, while on the left it gives 6 + 3 = 9, so a
	/// positive extraVelocity speeds the target up on either side.
	/// </summary>
	private void SpawnMovingTarget(List<Target> inActiveList, List<Target> activeList, float xVelocity, Vector3 spawnPos, List<Target> cachedList){
		if(inActiveList.Count > 0){
			Target target = inActiveList[0];
			activeList.Add(target);
			inActiveList.RemoveAt(0);
			
			if(spawnPos.x>0){
				xVelocity = xVelocity * (-1);
				xVelocity = xVelocity -(extraVelocity);
			}else{
				xVelocity = xVelocity +(extraVelocity);
			}
			
			target.Deploy(xVelocity, spawnPos);
			target.isPattern = true;
			cachedList.Add(target);
		}
	}

	/// <summary>
	/// Same as the pattern overload but clears isPattern, so CheckList does not tie this target to
	/// activePattern.
	/// </summary>
	private void SpawnMovingTarget(List<Target> inActiveList, List<Target> activeList, float xVelocity, Vector3 spawnPos){
		if(inActiveList.Count > 0){
			Target target = inActiveList[0];
			target.isPattern = false;
			activeList.Add(target);
			inActiveList.RemoveAt(0);
			
			if(spawnPos.x>0){
				xVelocity = xVelocity * (-1);
				xVelocity = xVelocity -(extraVelocity);
			}else{
				xVelocity = xVelocity +(extraVelocity);
			}
			
			target.Deploy(xVelocity, spawnPos);
		}
	}

	/// <summary>
	/// Patterns place three targets at x = 9, 13 or 17 times direction on rows y = 4, 1 or -2, all
	/// at speed 6. A larger |x| starts farther out, so those targets arrive later. This one is a
	/// column of three entering together.
	/// </summary>
	private void SpawnPattern1(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 4F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 1F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, -2F, 0));
	}

	private void SpawnPattern2(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 4F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, 1, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, -2F, 0));
	}

	private void SpawnPattern3(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 4F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, 1, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, 4, 0));
	}

	private void SpawnPattern4(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, -2F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, 1, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, -2, 0));
	}

	private void SpawnPattern5(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 1F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, 1F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, 1F, 0));
	}

	/// <summary>
	/// Uses -direction, so this layout enters from the side opposite the chosen one.
	/// </summary>
	private void SpawnPattern6(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * -direction, 1F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * -direction, 4, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * -direction, 1F, 0));
	}
	
	private void SpawnPattern7(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, 4F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, 4, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, 4, 0));
	}

	private void SpawnPattern8(int direction){
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(9 * direction, -2F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(13 * direction, -2F, 0));
		SpawnMovingTargetPattern(inActiveTargets, activeTargets, 6, new Vector3(17 * direction, -2F, 0));
	}

	/// <summary>
	/// Matches lanes by exact y and by side of x = 0, ignoring the x distance, so a pattern target
	/// at x = 17, y = 1 resets the right-hand lane at y = 1, if there is one.
	/// </summary>
	private void ResetMovingSpawnPoint(Vector3 spawnPoint){
		for(int i=0; i< movingSpawnPoints.Length; i++){
		
			if(movingSpawnPoints[i].y == spawnPoint.y){
				if(movingSpawnPoints[i].x < 0 && spawnPoint.x < 0 || movingSpawnPoints[i].x > 0 && spawnPoint.x > 0){
					spawnPointTimers[i] = 0;
				}
			}
		}

	}

	/// <summary>
	/// Picks a random lane. If it was used within the last second (timer &lt;= 1), it scans the
	/// other lanes in circular order for one idle at least a second, returns that one and zeroes
	/// its timer, and falls back to the picked lane if none qualifies. For example, with 3 lanes:
	/// pick lane 2 (timer 0.5), check lane 0 (0.3), then lane 1 (1.4), and return lane 1. The
	/// picked lane's timer is zeroed in every case.
	/// </summary>
	private Vector3 GetMovingSpawnPoint(){
		int startPos = Random.Range(0, movingSpawnPoints.Length);
		Vector3 spawnPoint = movingSpawnPoints[startPos];

		if(spawnPointTimers[startPos] <= 1){
			int newPos = startPos+1;
			if(newPos >= movingSpawnPoints.Length){
				newPos = 0;
			}
			
			while(newPos != startPos){
				if(spawnPointTimers[newPos] >= 1){
					spawnPointTimers[newPos] = 0;
					spawnPoint = movingSpawnPoints[newPos];
					break;
				}
				newPos++;
				if(newPos >= movingSpawnPoints.Length){
					newPos = 0;
				}
			}
		}
		spawnPointTimers[startPos] = 0;
		return spawnPoint;
	}

	/// <summary>
	/// Stationary spawn (speed 0) at a random free point, which stays in activeSpawnPoints until
	/// CheckList or ResetLists returns it. Skipped when either the pool or the free points are
	/// empty.
	/// </summary>
	private void SpawnTarget(){
		if(inActiveTargets.Count > 0 && inActiveSpawnPoints.Count > 0){
			Target target = inActiveTargets[0];
			target.isPattern = false;
			activeTargets.Add(target);
			inActiveTargets.RemoveAt(0);

			int spawnPointIndex = Random.Range(0, inActiveSpawnPoints.Count);
			Vector3 spawnPoint = inActiveSpawnPoints[spawnPointIndex];
			inActiveSpawnPoints.RemoveAt(spawnPointIndex);
			activeSpawnPoints.Add(spawnPoint);

			target.Deploy(0, spawnPoint);
		}
	}

	/// <summary>
	/// SpawnRandomPattern zeroes spawnTimer, so a pattern started by CheckPattern also restarts
	/// this countdown.
	/// </summary>
	private void UpdateSpawnTimer(){
		spawnTimer += Time.deltaTime;
		if(spawnTimer > spawnInterval){
			SpawnRandomPattern();
		}
	}

	/// <summary>
	/// Chooses left (-1) or right (1) with equal odds and one of the eight patterns uniformly.
	/// </summary>
	private void SpawnRandomPattern(){
		bool isLeft = Random.Range(0,2) == 0;
		int direction = isLeft?-1:1;
		spawnPatterns[Random.Range(0, spawnPatterns.Length)](direction);
		spawnTimer = 0;
	}
	// Update is called once per frame
	void Update () {
		if(isPlaying){
			// Until shotsManualSpawn shots have been fired, spawns come from BoolListener alone.
			if(shotsFired > shotsManualSpawn){
				UpdateSpawnTimer();
				CheckPattern();
			}
		
			CheckList(inActiveTargets, activeTargets);
			CheckList(inActiveCivilianTargets, activeCivilianTargets);
			CheckList(inActiveComboTargets, activeComboTargets);
			CheckList(inActiveBonusTargets, activeBonusTargets);

			// Lane timers advance every frame while playing, feeding the one-second rule in
			// GetMovingSpawnPoint.
			for(int i=0; i<spawnPointTimers.Length; i++){
				spawnPointTimers[i] += Time.deltaTime;
			}
			UpdateVelocity();
		}
	}

	/// <summary>
	/// Extra speed follows the mode's curve over the first 40 real seconds of the round: at 20 s
	/// the curve is read at 0.5, and in Hard a curve value of 0.5 gives 0.5 × 16 = 8. After 40 s
	/// the input stays at 1. realtimeSinceStartup keeps advancing even when Time.timeScale is 0.
	/// </summary>
	private void UpdateVelocity(){

		float velocityTime = Time.realtimeSinceStartup-startTime;
		velocityTime = velocityTime/40f;
		if(velocityTime>1) velocityTime = 1;
		
		switch(mode){
		case GameMode.Easy:
			extraVelocity = easyVelocityCurve.Evaluate(velocityTime)*extraVelocityScale;
			break;
		case GameMode.Hard:
			extraVelocity = hardVelocityCurve.Evaluate(velocityTime)*extraVelocityScale;
			break;
		case GameMode.Insane:
			extraVelocity = insaneVelocityCurve.Evaluate(velocityTime)*extraVelocityScale;
			break;
		case GameMode.Godlike:
			extraVelocity = godlikeVelocityCurve.Evaluate(velocityTime)*extraVelocityScale;
			break;
		}
	}
	
	/// <summary>
	/// Returns a target to its pool once it has passed the kill line in its direction of travel
	/// (beyond killXRight moving right, or killXLeft moving left) or is no longer active.
	/// Stationary targets have zero speed, so only the isActive test frees them, and their current
	/// position is handed back as a free spawn point. Shot or inactive pattern targets also leave
	/// activePattern, which lets CheckPattern start the next pattern.
	/// </summary>
	private void CheckList(List<Target> inActiveList, List<Target> activeList){
		for(int i=0; i<activeList.Count; i++){
			if(activeList[i].isPattern){
				if(activeList[i].shot || !activeList[i].isActive){
					activePattern.Remove(activeList[i]);
				}
			}
			if(activeList[i].xVelocity > 0 && activeList[i].transform.position.x > killXRight || activeList[i].xVelocity < 0 && activeList[i].transform.position.x < killXLeft || !activeList[i].isActive){
				inActiveList.Add(activeList[i]);
				activePattern.Remove(activeList[i]);
				
				if(activeList[i].stationary){
					inActiveSpawnPoints.Add(activeList[i].transform.position);
					activeSpawnPoints.Remove(activeList[i].transform.position);
				}
				activeList[i].Remove();
				activeList.RemoveAt(i);
			}
		}
	}



	/// <summary>
	/// Loads the prefab at path from Resources count times and leaves each instance inactive in the
	/// list. Sprite sorting orders are raised by the shared layerOffset, which grows by 10 per
	/// instance across all pools: with regular, combo, bonus and civilian pools filled in that
	/// order, the regulars get +0 to +190, the combo +200, the bonus +210 and the civilians +220
	/// onward.
	/// </summary>
	private List<Target> PopulateList(string path, int count){
		List<Target> list = new List<Target>();

		for(int i=0; i<count; i++){
			GameObject targetObject = Instantiate(Resources.Load(path)) as GameObject;
			Target target = targetObject.GetComponent<Target>();

			SpriteRenderer[] childrenRenderers = targetObject.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer sr in childrenRenderers){
				sr.sortingOrder+=layerOffset;
			}

			target.Init();

			list.Add(target);

			targetObject.SetActive(false);
			layerOffset += LAYER_INCREMENT;
		}
		return list;
	}

	/// <summary>
	/// Game over stops Update's work and pauses each active target in place without returning it to
	/// a pool; countdown and back both start Reset.
	/// </summary>
	private void IntegerListener(int data, GameEvent context){
		switch(context){
		case GameEvent.GameOver:
			isPlaying = false;
			PauseList(activeTargets);
			PauseList(activeCivilianTargets);
			PauseList(activeComboTargets);
			PauseList(activeBonusTargets);
			break;
			
		case GameEvent.CountDown:
		case GameEvent.Back:
			StartCoroutine(Reset());
			break;
		}
	}
	
	/// <summary>
	/// StartDeploying copies the tuning for this mode, while UpdateVelocity and BoolListener read
	/// the mode directly.
	/// </summary>
	private void ModeListener(GameMode data, GameEvent context){
		if(context == GameEvent.ModeSelected){
			mode = data;
		}
	}
	
	/// <summary>
	/// Acts once per counted shot (ShotFired with data true). From shot 8 on, the civilian chance
	/// grows by the mode's increment until it reaches or passes its cap, and every shot rolls for a
	/// civilian.
	/// </summary>
	private void BoolListener(bool data, GameEvent context){
		if(context == GameEvent.ShotFired && data){
			shotsFired ++;
			if(shotsFired >= SHOTS_BEFORE_CIVILIANS && civilianChance < civilianMaxChance){
				civilianChance += civilianIncrement;
			}
			if(shotsFired >= SHOTS_BEFORE_CIVILIANS && Random.Range(0f, 100f) <= civilianChance){
				SpawnMovingTarget(inActiveCivilianTargets, activeCivilianTargets, CIVILIAN_TARGET_MIN_VELOCITY, GetMovingSpawnPoint());
			}
			// A roll inside SpawnRandomTarget is separate from the one above, so one shot can
			// spawn two civilians.
			if(shotsFired <= shotsManualSpawn){
				SpawnRandomTarget();
			}
			if(shotsFired >= shotsBeforeTimedSpawn && spawnInterval > endSpawnTime){
				spawnInterval -= rampUpRate;
			}
			// Bonus and combo targets come at shot 15 and then every 30 shots, alternating: a
			// bonus at 15 (bonusSpawn flips to false), a combo at 45, then a bonus at 75. Before
			// shot 15 the remainder is negative and never 0.
			if(shotsFired == FIRST_COMBO_SHOTS){
				SpawnMovingTarget(inActiveBonusTargets, activeBonusTargets, BONUS_TARGET_VELOCITY, GetMovingSpawnPoint());
				bonusSpawn=!bonusSpawn;
			}else if((shotsFired-FIRST_COMBO_SHOTS)%INSANE_PEAK_TIME == 0){
				if(bonusSpawn){
					SpawnMovingTarget(inActiveBonusTargets, activeBonusTargets, BONUS_TARGET_VELOCITY, GetMovingSpawnPoint());
				}else{
					SpawnMovingTarget(inActiveComboTargets, activeComboTargets, COMBO_TARGET_VELOCITY, GetMovingSpawnPoint());
				}
				bonusSpawn=!bonusSpawn;
			}

			// When fewer than two regular targets are on screen, one more is added: stationary in
			// Easy, moving in other modes.
			if(!TargetsOnScreen()){
				if(mode == GameMode.Easy){
					SpawnTarget();
				}else{
					SpawnMovingTarget(inActiveTargets, activeTargets);
				}
			}
		}  
	}
	
	/// <summary>
	/// In order: a civilian roll adds a civilian plus a regular moving target; otherwise a moving
	/// target is chosen with movingChance percent; otherwise a stationary one is placed, and each
	/// stationary pick raises movingChance by 5 until it reaches 90.
	/// </summary>
	private void SpawnRandomTarget(){
		if(shotsFired >= SHOTS_BEFORE_CIVILIANS && Random.Range(0f, 100f) <= civilianChance){
			SpawnMovingTarget(inActiveCivilianTargets, activeCivilianTargets, CIVILIAN_TARGET_MIN_VELOCITY, GetMovingSpawnPoint());
			SpawnMovingTarget(inActiveTargets, activeTargets);
		}else if(Random.Range(0f, 100f) <= movingChance){
			SpawnMovingTarget(inActiveTargets, activeTargets);
		}else{
			if(movingChance < MOVING_MAX_CHANCE){
				movingChance+= MOVING_INCREMENT;
			}
			SpawnTarget();
		}
	}

	private void PauseList(List<Target> activeList){
		foreach(Target target in activeList){
			target.Pause();
		}
	}

	/// <summary>
	/// Returns all targets to their pools and clears activePattern at once, then waits
	/// GODLIKE_END_SPAWN_TIME (0.4 s, in scaled time) before starting the next round.
	/// </summary>
	private IEnumerator Reset(){
		activePattern.Clear();
		ResetLists(activeTargets, inActiveTargets);
		ResetLists(activeCivilianTargets, inActiveCivilianTargets);
		ResetLists(activeComboTargets, inActiveComboTargets);
		ResetLists(activeBonusTargets, inActiveBonusTargets);
		
		yield return new WaitForSeconds(GODLIKE_END_SPAWN_TIME);
		StartDeploying();
	}
	
	/// <summary>
	/// Stationary targets give back their spawn points by current position, and the matching entry
	/// is taken out of activeSpawnPoints.
	/// </summary>
	private void ResetLists(List<Target> activeList, List<Target> inActiveList){
		foreach(Target target in activeList){
			if(target.stationary){
				inActiveSpawnPoints.Add(target.transform.position);
				activeSpawnPoints.Remove(target.transform.position);
			}
			target.Remove();
			inActiveList.Add(target);
		}
		activeList.Clear();
	}
	
	/// <summary>
	/// Counts regular targets that are active, not shot, and at x strictly between -9 and 9, and
	/// returns true at two or more. Pattern targets spawned at x = ±9 are not counted until they
	/// move inward.
	/// </summary>
	private bool TargetsOnScreen(){
		int targetCount = 0;
		float gutter = 9;
		foreach(Target target in activeTargets){
			if(target.isActive && !target.shot){
				float xPos = target.transform.position.x;
				if(xPos > -gutter && xPos < gutter){
					targetCount++;
				}
			}
		}
		return targetCount >= 2;
	}

	/// <summary>
	/// With no active regular target it returns (-1000, -1000, 0), a point far outside every spawn
	/// position used here.
	/// </summary>
	public Vector3 GetActiveTargetPos(){
		if(activeTargets.Count > 0){
			return activeTargets[0].transform.position;
		}else{
			return new Vector3(-1000, -1000, 0);
		}
	}
}
