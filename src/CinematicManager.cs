/*
 * A persistent manager that runs the game's story. It takes the player through gender, name and
 * loved-one entry, plays timed dialogue coroutines, keeps a play timer and shows the ending screen
 * with a reset option. currentCinematic is the shared stage counter: 0 to 2 are the setup prompts
 * and 3 is free play. Each dialogue coroutine raises it to 4 so OnGUI draws the dialogue box, and
 * most lower it again when done. Choices go to PlayerPrefs as they are made, and the FinishedGame
 * flag makes later launches jump straight to the End scene with the last line already shown.
 */
using System.Collections;
using UnityEngine;

public class CinematicManager : MonoBehaviour
{
	/// <summary>
	/// Set when the End scene loads in this run; OnLevelWasLoaded then destroys this object when
	/// Game1 is loaded afterwards.
	/// </summary>
	private bool endedThyself;
	[SerializeField] private GUISkin skin;
	private int currentCinematic;
	private bool isMan;
	private bool isEnd;
	private bool confirmEnd;
	/// <summary>
	/// Accumulates only while beginGame is true and isEnd is false, so the clock stops for good
	/// once the ending starts.
	/// </summary>
	private float gameTime;
	private bool beginGame;
	/// <summary>
	/// True after the ending dialogue has finished, or at launch when a finished game was saved; it
	/// enables the THE END label and the per-frame rebuild of the last line.
	/// </summary>
	private bool definitiveEnd;
	private string yourName = string.Empty;
	private string lovedOne = string.Empty;
	private string conversation = string.Empty;
	private string conversationTitle = string.Empty;

	/// <summary>
	/// Other code can set this directly; values of 3 and up hide the language button, and 4 shows
	/// the dialogue box.
	/// </summary>
	public int CurrentCinematic
	{
		get { return currentCinematic; }
		set { currentCinematic = value; }
	}

	public bool BeginGame
	{
		get { return beginGame; }
		set { beginGame = value; }
	}

	public float GameTime
	{
		get { return gameTime;}
	}

	public void Awake()
	{
		// Kept across scene loads so the names, gender and timer carry into the End scene.
		DontDestroyOnLoad(gameObject);

		// definitiveEnd is set before the load so that, once the End scene is up, Update and OnGUI
		// treat it as the final screen.
		if(PlayerPrefsX.GetBool("FinishedGame"))
		{
			definitiveEnd = true;
			Application.LoadLevel("End");
		}

		// Starts behind a fully opaque black overlay; Cinematic1 fades it out after the phone
		// sounds.
		var fadeTexture = iTween.CameraTexture(Color.black);
		iTween.CameraFadeAdd(fadeTexture, 0);
		iTween.CameraFadeTo(1.0f, 0f);
	}

	public void OnLevelWasLoaded()
	{
		if(Application.loadedLevelName == "End")
		{
			endedThyself = true;
			isEnd = true;

			// On a repeat launch the fields are still empty, so the names are read back from
			// PlayerPrefs before GoToEnd builds the final frame without replaying the sequence.
			if(PlayerPrefsX.GetBool("FinishedGame", false))
			{
				yourName = PlayerPrefs.GetString("YourName");
				lovedOne = PlayerPrefs.GetString("LovedOne");
				GoToEnd();

				return;
			}

			// The flag is stored before the sequence plays, so quitting partway still counts as
			// finished on the next launch.
			PlayerPrefsX.SetBool("FinishedGame", true);

			var player1 = GameObject.Find("Player1").GetComponent<PlayerAnimator>();
			var player2 = GameObject.Find("Player2").GetComponent<PlayerAnimator>();

			// Only the partner opposite the chosen gender is changed: a male player makes Player2
			// female, otherwise Player1 becomes female.
			if(PlayerPrefsX.GetBool("IsMan"))
			{
				player2.IsMan = false;
			}
			else
			{
				player1.IsMan = false;
			}

			// A white overlay fades in almost at once; Cinematic5 then fades it out over three
			// seconds.
			var fadeTexture = iTween.CameraTexture(Color.white);
			iTween.CameraFadeAdd(fadeTexture);
			iTween.CameraFadeTo(1.0f, 0.01f);
			StartCoroutine(Cinematic5());
		}
		else if(Application.loadedLevelName == "Game1")
		{
			// Game1 loading after an ending means a reset, so this object removes itself.
			if(endedThyself)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Sets up the ending's last frame without the timed sequence, leaving stage 4 so the dialogue
	/// box stays on the final line.
	/// </summary>
	private void GoToEnd()
	{
		isEnd = true;

		currentCinematic = 4;

		// The stranger is faded out almost at once, which matches where Cinematic5 leaves it.
		iTween.FadeTo(GameObject.Find("Stranger"), 0.0f, .01f);
		var player1 = GameObject.Find("Player1").GetComponent<PlayerAnimator>();
		var player2 = GameObject.Find("Player2").GetComponent<PlayerAnimator>();

		if(PlayerPrefsX.GetBool("IsMan"))
		{
			player2.IsMan = false;
		}
		else
		{
			player1.IsMan = false;
		}

		player1.AnimationState = AnimState.IdleUp;

		conversationTitle = lovedOne;
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		conversation = localeManager.GetText("Cinematic5F") + yourName + localeManager.GetText("Cinematic5G");
	}

	 public void Start()
	{

	}

	public void Update()
	{
		if(beginGame && !isEnd)
		{
			gameTime += Time.deltaTime;
		}

		// The final line is rebuilt every frame from the locale text while the definitive ending
		// is shown.
		if(isEnd && definitiveEnd)
		{
			conversationTitle = lovedOne;
			var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
			conversation = localeManager.GetText("Cinematic5F") + yourName + localeManager.GetText("Cinematic5G");
		}
	}

	public void OnGUI()
	{
		// OnGUI can run several times a frame, and this lookup is repeated on every pass.
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));

		if(beginGame && !isEnd)
		{
			// Minutes and seconds are joined without padding: 75 seconds shows "1:15" and 65
			// seconds shows "1:5".
			var time = System.TimeSpan.FromSeconds(gameTime);
			GUI.Box (new Rect(300, 20, 40, 20), time.Minutes + ":" + time.Seconds);
		}
		else if(isEnd && definitiveEnd)
		{
			GUI.Box(new Rect(280, 5, 100, 20), "THE END");
		}

		// The reset button appears only on the ending screen and opens a confirmation box, not an
		// instant reset.
		if(isEnd)
		{
			if(GUI.Button(new Rect(280, 30, 100, 20), localeManager.GetText("ResetGame")))
			{
				confirmEnd = true;
			}
		}

		if(confirmEnd)
		{
			GUI.Box(new Rect(200, 55, 245, 120), localeManager.GetText("ResetQuestion"));

			// Yes sends a stat to the score service, wipes all PlayerPrefs (FinishedGame included)
			// and loads Game1, where this object then destroys itself.
			if(GUI.Button(new Rect(285, 115, 80, 20), localeManager.GetText("Yes")))
			{
				Kongregate.SubmitStat("ResetedEndGameAlthoughHeShouldNot", 1);
				PlayerPrefs.DeleteAll();
				Application.LoadLevel("Game1");
			}

			if(GUI.Button(new Rect(285, 145, 80, 20), localeManager.GetText("No")))
			{
				confirmEnd = false;
			}
		}

		// The language toggle appears only during setup, stages 0 to 2, and flips between ES and
		// EN.
		if(currentCinematic < 3)
		{
			if(localeManager.CurrentLocale == "ES")
			{
				if(GUI.Button(new Rect(550, 10, 80, 20), localeManager.GetText("Language")))
				{
					localeManager.CurrentLocale = "EN";
				}
			}
			else
			{
				if(GUI.Button(new Rect(550, 10, 80, 20), localeManager.GetText("Language")))
				{
					localeManager.CurrentLocale = "ES";
				}
			}
		}

		// Widgets drawn above use the skin active at the start of this call; everything below uses
		// the serialized skin.
		GUI.skin = skin;

		if(currentCinematic == 0)
		{
			GUI.Box(new Rect(225, 200, 200, 100), localeManager.GetText("SelectGender"));

			if(GUI.Button(new Rect(285, 230, 80, 20), localeManager.GetText("Female")))
			{
				isMan = false;
				currentCinematic++;
				// Both gender buttons prefill the name field with the platform username.
				yourName = Kongregate.username;
			}

			if(GUI.Button(new Rect(285, 260, 80, 20), localeManager.GetText("Male")))
			{
				isMan = true;
				currentCinematic++;
				yourName = Kongregate.username;
			}
		}

		if(currentCinematic == 1)
		{
			// This is written on every GUI pass in stage 1, so the last gender chosen is what gets
			// saved.
			PlayerPrefsX.SetBool("IsMan", isMan);

			GUI.Box(new Rect(225, 200, 200, 100), localeManager.GetText("WriteName"));
			// The text field caps input at 12 characters.
			yourName = GUI.TextField(new Rect(270, 230, 110, 20), yourName, 12);

			if(GUI.Button(new Rect(285, 260, 80, 20), "Ok"))
			{
				currentCinematic++;
			}
		}

		if(currentCinematic == 2)
		{
			// Saved on each stage-2 pass, so the player's name is stored before the loved one is
			// entered.
			PlayerPrefs.SetString("YourName", yourName);

			GUI.Box(new Rect(200, 200, 255, 100), localeManager.GetText("WriteLovedOne"));
			lovedOne = GUI.TextField(new Rect(245, 230, 155, 20), lovedOne, 12);

			if(GUI.Button(new Rect(260, 260, 125, 20), "Ok"))
			{
				// The first PlayerAnimator found receives the chosen gender before the intro
				// coroutine starts at stage 3.
				var playerAnimator = (PlayerAnimator)FindObjectOfType(typeof(PlayerAnimator));
				playerAnimator.IsMan = isMan;
				currentCinematic++;
				StartCoroutine(Cinematic1());
			}
		}

		// In stage 3 the loved one's name is saved and the timer is switched on, on every pass.
		if(currentCinematic == 3)
		{
			PlayerPrefs.SetString("LovedOne", lovedOne);
			beginGame = true;
		}

		if(currentCinematic == 4)
		{
			GUI.Box(new Rect(10, 410, 620, 60), conversationTitle);
			GUI.Label(new Rect(20, 430, 600, 40), conversation);
		}
	}

	/// <summary>
	/// Three two-second waiting tones, a one-second connect tone and a 2.5-second fade are followed
	/// by three lines of 5.5 seconds each, about 26 seconds in all. The player cannot move until
	/// the end.
	/// </summary>
	private IEnumerator Cinematic1()
	{
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		var mapLoader = (MapLoader)FindObjectOfType(typeof(MapLoader));
		var characterController = (CharacterGridMovement)FindObjectOfType(typeof(CharacterGridMovement));
		var playerAnimator = (PlayerAnimator)FindObjectOfType(typeof(PlayerAnimator));
		var soundManager = (SoundManager)FindObjectOfType(typeof(SoundManager));
		characterController.CanMove = false;
		playerAnimator.AnimationState = AnimState.CellPhone;
		mapLoader.LoadMaps();
		soundManager.PlayMusic();
		var clip = (AudioClip)Resources.Load("Sounds/PhoneWait", typeof(AudioClip));
		iTween.Stab(gameObject, clip, 0);
		yield return new WaitForSeconds(2);

		clip = (AudioClip)Resources.Load("Sounds/PhoneWait", typeof(AudioClip));
		iTween.Stab(gameObject, clip, 0);
		yield return new WaitForSeconds(2);

		clip = (AudioClip)Resources.Load("Sounds/PhoneWait", typeof(AudioClip));
		iTween.Stab(gameObject, clip, 0);
		yield return new WaitForSeconds(2);

		clip = (AudioClip)Resources.Load("Sounds/ValidPhone", typeof(AudioClip));
		iTween.Stab(gameObject, clip, 0);
		yield return new WaitForSeconds(1);

		iTween.FadeTo(GameObject.Find("Title"), 0.0f, 2);
		iTween.CameraFadeTo(0.0f, 2.0f);
		yield return new WaitForSeconds(2.5f);

		// Stage goes from 3 to 4 for the phone conversation.
		currentCinematic++;

		conversationTitle = lovedOne;
		conversation = yourName + localeManager.GetText("Cinematic1A");

		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic1B");

		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic1C");

		yield return new WaitForSeconds(5.5f);

		currentCinematic--;

		playerAnimator.AnimationState = AnimState.Idle;
		characterController.CanMove = true;
		// Map resetting is allowed only once the intro has ended.
		mapLoader.CanReset = true;
	}

	/// <summary>
	/// Shows two loved-one lines for 5.5 seconds each. If another sequence overlaps it, the counter
	/// reaches 5, a stage OnGUI does not draw.
	/// </summary>
	public IEnumerator Cinematic2()
	{
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		currentCinematic++;

		conversationTitle = lovedOne;
		conversation = localeManager.GetText("Cinematic2A");
		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic2B");
		yield return new WaitForSeconds(5.5f);

		currentCinematic--;
	}

	public IEnumerator Cinematic3()
	{
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		currentCinematic++;

		conversationTitle = localeManager.GetText("StrangerTitle");
		conversation = localeManager.GetText("Cinematic3A");
		yield return new WaitForSeconds(5.5f);
		// The stranger starts a ten-second fade after the first line and keeps fading while the
		// next two lines play.
		iTween.FadeTo(GameObject.Find("Stranger"), 0.0f, 10f);
		conversation = localeManager.GetText("Cinematic3B");
		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic3C");
		yield return new WaitForSeconds(5.5f);

		currentCinematic--;
	}

	public IEnumerator Cinematic4()
	{
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		currentCinematic++;

		conversationTitle = lovedOne;
		conversation = localeManager.GetText("Cinematic4A");
		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic4B");
		yield return new WaitForSeconds(5.5f);

		currentCinematic--;
	}

	/// <summary>
	/// Runs after the white overlay is set up. It fades that overlay out over three seconds, then
	/// plays six lines of 5.5 seconds each, 33 seconds in all. The stage is never lowered, so the
	/// last line stays on screen.
	/// </summary>
	public IEnumerator Cinematic5()
	{
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));

		iTween.CameraFadeTo(0.0f, 3.0f);
		yield return new WaitForSeconds(3);

		currentCinematic++;

		conversationTitle = localeManager.GetText("StrangerTitle");
		conversation = localeManager.GetText("Cinematic5A");
		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic5B");
		iTween.FadeTo(GameObject.Find("Stranger"), 0.0f, 10f);
		yield return new WaitForSeconds(5.5f);
		conversation = localeManager.GetText("Cinematic5C");
		yield return new WaitForSeconds(5.5f);
		conversationTitle = lovedOne;
		conversation = yourName + localeManager.GetText("Cinematic5D");
		yield return new WaitForSeconds(5.5f);
		conversationTitle = lovedOne;
		conversation = localeManager.GetText("Cinematic5E");
		yield return new WaitForSeconds(5.5f);
		conversationTitle = lovedOne;
		conversation = localeManager.GetText("Cinematic5F") + yourName + localeManager.GetText("Cinematic5G");
		yield return new WaitForSeconds(5.5f);

		// This switches Update and OnGUI to the definitive ending.
		definitiveEnd = true;
	}

	/// <summary>
	/// Shows one 5.5-second line with an empty title and the loved one's name placed between two
	/// locale texts.
	/// </summary>
	public IEnumerator LoveOneName()
	{
		currentCinematic++;
		conversationTitle = string.Empty;
		var localeManager = (LocaleManager)FindObjectOfType(typeof(LocaleManager));
		conversation = localeManager.GetText("LovedOneA") + lovedOne + localeManager.GetText("LovedOneB");
		yield return new WaitForSeconds(5.5f);

		currentCinematic--;
	}
}
