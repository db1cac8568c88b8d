using UnityEngine;
using System;

public class SnakeController : MonoBehaviour {

	[Header("Teleportal specific template")]
	[SerializeField]
	public SnakeTeleportTemplate teleportTemplate;

	[SerializeField]
	[Header("DarkSpell specific template")]
	public DarkSpellTemplate darkSpellTemplate;

	[Header("Destruct Resurrect specific template")]
	[SerializeField]
	public SnakeDestructTemplate destructTemplate;

	[SerializeField]
	public MeteorTemplate meteorTemplate;

	[SerializeField]
	public FatManTemplate fatManTemplate;

	ISnake snake = null;

	void OnEnable(){
		// The handler is removed only in OnDestroy, not on disable.
		PlayerControl.snakeAtThisPos += PlayerControl_snakeAtThisPos;
	}

	void OnDestroy(){
		PlayerControl.snakeAtThisPos -= PlayerControl_snakeAtThisPos;
	}

	//Resets the snake behaviour by checking current character type for the player
	void HandleSnakeBehaviour(){
		// Unlisted character types fall back to DefaultSnake.
		var type = GameManager.Instance.currentPlayer.characterType;
		switch (type) {
		case CharacterType.SkeletonKing:
			SetSnakeBehaviour<SkeletonKingSnake> ();
			break;
		case CharacterType.Fatman:
			SetSnakeBehaviour<FatManSnake> ();
			break;
		case CharacterType.Normal:
			SetSnakeBehaviour<DefaultSnake> ();
			break;
		case CharacterType.SlimGirl:
			SetSnakeBehaviour<SlimGirlSnake> ();
			break;
		case CharacterType.BoyCharacter:
			SetSnakeBehaviour<BoySnake> ();
			break;
		case CharacterType.Monk:
			SetSnakeBehaviour<MonkSnake> ();
			break;
		case CharacterType.Ninja:
			SetSnakeBehaviour<NinjaGirlSnake> ();
			break;
		case CharacterType.WarriorGirl:
			SetSnakeBehaviour<WarriorGirlSnake> ();
			break;
		case CharacterType.Pirate:
			SetSnakeBehaviour<PirateSnake> ();
			break;
		case CharacterType.NinjaGirl:
			SetSnakeBehaviour<NinjaGirlSnake> ();
			break;
		default:
			SetSnakeBehaviour<DefaultSnake> ();
			break;
		}
	}

	/// <summary>
	/// Transforms the current snake into a component of the type requested. Also gives the snake its template as required
	/// </summary>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	void SetSnakeBehaviour<T>(){
		// The previous behaviour is torn down first, so only one snake component and its setup
		// objects exist at a time.
		if (snake != null) {
			snake.Destroy();
			snake = null;
		}
		// T must implement ISnake, or this cast throws.
		snake = (ISnake)gameObject.AddComponent (typeof(T));
		// Only these behaviour types receive an inspector template. All others are initialised
		// with null and keep their own fields.
		if (typeof(Teleportal) == (typeof(T))) {
			InitializeSnake (teleportTemplate);
		} else if (typeof(SnakeDestruct) == (typeof(T))) {
			InitializeSnake (destructTemplate);
		} else if (typeof(DarkSpell) == (typeof(T))) {
			InitializeSnake (darkSpellTemplate);
		}else if (typeof(MeteorShower) == (typeof(T))) {
			InitializeSnake (meteorTemplate);
		}else if (typeof(FatManSnake) == (typeof(T))) {
			InitializeSnake (fatManTemplate);
		}else{
			InitializeSnake ();
		}
	}


	////Fetch the prop according to typeof snake and prepares it with related to snake template
	void InitializeSnake(object param = null){
		snake.InitializeSnake (param);
	}

	void PlayerControl_snakeAtThisPos ()
	{
		// The behaviour is rebuilt on every landing, so it always matches the current player's
		// character.
		SetRandomSnakeBehaviour ();
		snake.GrabPlayer ();
	}

	/// <summary>
	/// Sets the snake behaviour for the current player's character.
	/// </summary>
	void SetRandomSnakeBehaviour(){
		var randomBehaviour = (SnakeEffects)UnityEngine.Random.Range (0, 5);
		HandleSnakeBehaviour ();
	}

	/// <summary>
	/// Sets a specific snake behaviour and activates the snake.
	/// </summary>
	void SetSpecificSnakeBehaviour(SnakeEffects behaviourType){
		if (snake != null) {
			snake.Destroy();
		}
		switch (behaviourType) {
		case SnakeEffects.Teleportal:
			SetSnakeBehaviour<Teleportal> ();
			break;
		case SnakeEffects.Destruct:
			SetSnakeBehaviour<SnakeDestruct> ();
			break;
		case SnakeEffects.DarkSpell:
			SetSnakeBehaviour<DarkSpell> ();
			break;
		case SnakeEffects.MeteorShower:
			SetSnakeBehaviour<MeteorShower> ();
			break;
		default:
			SetSnakeBehaviour<DefaultSnake> ();
			break;
		}
	}
}
