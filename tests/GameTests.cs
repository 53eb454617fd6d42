/*
 * xUnit tests that load scenes, drive the game by typing button labels or text and pressing arrow
 * keys, advance time in fixed frames, then check the printed screen lines, found components and
 * PlayerPrefs. Most tests begin with Start, Intro or Play, each building on the one before: Start
 * registers scenes, loads Game1 and runs two frames, Intro also answers the opening questions, and
 * Play also waits out the opening call. The tests share one static world and its saved
 * preferences, so they run one at a time and each resets what it needs first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static void Run(float seconds)
	{
		// Frames are 0.1 s each, so Run(0.2f) steps twice and Run(27) about 270 times; a span of
		// zero takes no step, while any span between zero and 0.1 still takes one.
		for(float time = 0; time < seconds; time += 0.1f)
			Engine.Step(0.1f);
	}

	// The line is used in the next frame, and the frame after shows what it did.
	static void Type(string line)
	{
		Engine.Type(line);
		Run(0.2f);
	}

	static void Press(KeyCode arrow)
	{
		Engine.Press(arrow);
		// One frame after the key is enough for the move checks that follow.
		Run(0.1f);
	}

	/// <summary>
	/// Matches a whole screen line exactly, so a check like "[Box] 1:4" needs the full text of that
	/// line.
	/// </summary>
	static bool Shows(string line) => Engine.screen.Contains(line);

	static T Find<T>() where T : Component => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

	static T[] FindAll<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

	// A start of the program: Game1 loads, the saved data as the last run left it unless it is a new game.
	static void Start(bool newGame = true)
	{
		Scenes.Register();
		if(newGame)
			PlayerPrefs.DeleteAll();
		// Removes CinematicManager objects that are still in the world before the load, so a later
		// Find does not pick up one from an earlier test.
		foreach(var manager in FindAll<CinematicManager>())
			UnityEngine.Object.Destroy(manager.gameObject);
		Application.LoadLevel("Game1");
		Run(0.2f);
	}

	static void Intro(string gender = "Male")
	{
		Start();
		// The typed lines answer, in order, the gender button, your name, its Ok, the loved one's
		// name and its Ok.
		Type(gender);
		Type("Ana");
		Type("Ok");
		Type("Bob");
		Type("Ok");
	}

	static void Play()
	{
		Intro();
		// The opening call lasts 10 + 17 seconds in the intro test, so after 27 seconds the player
		// can walk freely.
		Run(27);
	}

	/// <summary>
	/// Single throws unless exactly one cube sits at that x and z on the ground level.
	/// </summary>
	static GameCube Floor(float x, float z) => FindAll<GameCube>().Single(c => c.transform.position.x == x && c.transform.position.z == z && c.transform.position.y == 0);

	[Theory]
	[InlineData("Male", true)]
	[InlineData("Female", false)]
	public void IntroSavesThePlayerAndKeepsHimStillUntilTheCallIsOver(string gender, bool isMan)
	{
		Intro(gender);
		var player = Find<CharacterGridMovement>().transform;
		Assert.True(Find<SoundManager>().audio.isPlaying);
		Assert.NotEmpty(FindAll<GameCube>());
		Assert.Equal(isMan, Find<PlayerAnimator>().IsMan);
		Assert.Equal(isMan, PlayerPrefsX.GetBool("IsMan"));
		Assert.Equal("Ana", PlayerPrefs.GetString("YourName"));
		Assert.Equal("Bob", PlayerPrefs.GetString("LovedOne"));

		Run(10);
		Assert.True(Shows("[Box] Bob"));
		Assert.True(Shows("[Label] Ana? Is that you? I can barely hear you."));
		Press(KeyCode.RightArrow);
		// During the call the player still steps one cell, but keeps the phone animation.
		Assert.Equal(1, player.position.x);
		Assert.Equal(AnimState.CellPhone, Find<PlayerAnimator>().AnimationState);

		Run(17);
		Assert.False(Shows("[Box] Bob"));
		Press(KeyCode.RightArrow);
		// After the call the walk goes on to x 2, with y and z both at 1.
		Assert.Equal(new[] { 2f, 1, 1 }, new[] { player.position.x, player.position.y, player.position.z });
		Assert.Equal(AnimState.WalkRight, Find<PlayerAnimator>().AnimationState);
	}

	[Fact]
	public void LanguageButtonSwitchesTheTexts()
	{
		Start();
		Type("Español");
		Assert.True(Shows("[Box] ¿Quién eres?"));
		Assert.True(Shows("[Button] Hombre"));
		Type("English");
		Assert.True(Shows("[Box] Who are you?"));
	}

	[Fact]
	public void MapsBuildWallsLocksKeysSwitchesAndFallingFloors()
	{
		Intro();
		var cubes = FindAll<GameCube>();
		Assert.Equal(new[] { 1f, 2 }, cubes.Where(c => c.transform.position.x == 0 && c.transform.position.z == 0 && c.State == CubeState.Wall).Select(c => c.transform.position.y).OrderBy(y => y));
		Assert.Equal(3, cubes.Count(c => c.transform.position.x == 0 && c.transform.position.z == 6 && c.State == CubeState.Wall));
		var locks = cubes.Where(c => c.gameObject.tag == "Lock" && c.State == CubeState.Locked).ToArray();
		// Sorting the colours lets one locked cube per enum value be compared in enum order.
		Assert.Equal(Enum.GetValues<LockOrKeyColor>(), locks.Select(c => c.LockColor).OrderBy(c => c));
		Assert.Equal(Color.red, locks.First(c => c.LockColor == LockOrKeyColor.Red).transform.Find("Mesh").renderer.material.color);
		Assert.Equal(Enum.GetValues<LockOrKeyColor>(), FindAll<Key>().Select(k => k.KeyColor).OrderBy(c => c));
		Assert.Single(FindAll<CubeSwitch>());
		Assert.Equal(CubeState.Fall, Floor(4, 1).State);
		Assert.Equal(CubeState.Normal, Floor(5, 1).State);
	}

	[Fact]
	public void KeysShowOnTheGuiAndOpenTheLocksOfTheirColour()
	{
		Play();
		var player = Find<CharacterGridMovement>().transform;
		Press(KeyCode.UpArrow);
		Assert.Equal(1, player.position.z);

		Press(KeyCode.RightArrow);
		Assert.True(Shows("[GUIText RedKeys] x 1"));
		// Picking up the red key removes it from the world.
		Assert.DoesNotContain(FindAll<Key>(), k => k.KeyColor == LockOrKeyColor.Red);

		Press(KeyCode.LeftArrow);
		Press(KeyCode.UpArrow);
		Assert.Equal(2, player.position.z);
		// Walking through the red lock spends the key, so the count goes back to 0.
		Assert.True(Shows("[GUIText RedKeys] x 0"));
		// The lock cube is gone only after a further second.
		Run(1);
		Assert.DoesNotContain(FindAll<GameCube>(), c => c.gameObject.tag == "Lock" && c.LockColor == LockOrKeyColor.Red);
	}

	[Fact]
	public void SwitchesArePressedWallsBlockAndMarkedFloorsFallBehind()
	{
		Play();
		var player = Find<CharacterGridMovement>().transform;
		var interruptor = FindAll<CubeSwitch>()[0].transform.Find("Mesh/interruptor");
		for(int i = 0; i < 5; i++)
			Press(KeyCode.RightArrow);
		Assert.Equal(5, player.position.x);
		// Once pressed, the switch loses its collider so it can't be pressed again.
		Assert.Null(FindAll<CubeSwitch>()[0].GetComponent<BoxCollider>());
		Run(5);
		// Compared to 4 decimal places, since the press animation ends on a float.
		Assert.Equal(-0.2f, interruptor.localPosition.z, 4);
		// The marked floor at (4, 1) has dropped to -15, while the unmarked one at (3, 1) stays at
		// 0.
		Assert.Equal(-15, Floor(4, 1).transform.Find("Mesh").position.y);
		Assert.Equal(0, Floor(3, 1).transform.Find("Mesh").position.y);
	}

	[Fact]
	public void TimerShowsMinutesAndSecondsOnceTheGameHasBegun()
	{
		Intro();
		Run(64.5f);
		// After 64.5 seconds the timer reads 1:4, with the seconds not padded to two digits.
		Assert.True(Shows("[Box] 1:4"));
	}

	[Fact]
	public void StoryCallsShowTheirLinesAndGiveTheCinematicBack()
	{
		Play();
		var manager = Find<CinematicManager>();
		var calls = new[] { manager.Cinematic2(), manager.Cinematic3(), manager.Cinematic4(), manager.LoveOneName() };
		var lines = new[] { "The floor is breaking behind you. Don't stop.", "Who are you looking for?", "Only a few doors left.", "You remember a voice. Bob is still waiting for you." };
		for(int i = 0; i < calls.Length; i++)
		{
			manager.StartCoroutine(calls[i]);
			Run(0.1f);
			Assert.True(Shows("[Label] " + lines[i]));
			// Each call sets the cinematic to 4 while it plays and hands it back as 3 after 17
			// seconds.
			Assert.Equal(4, manager.CurrentCinematic);
			Run(17);
			Assert.Equal(3, manager.CurrentCinematic);
		}
	}

	[Fact]
	public void EndingStaysFinishedUntilTheGameIsReset()
	{
		Play();
		Application.LoadLevel("End");
		Run(3.5f);
		Assert.True(Shows("[Label] So you came after all."));
		Run(33);
		Assert.True(Shows("[Box] THE END"));
		Assert.True(PlayerPrefsX.GetBool("FinishedGame"));

		// Keeping the preferences means the saved finished flag sends the start straight to End.
		Start(newGame: false);
		Assert.Equal("End", Application.loadedLevelName);
		Assert.True(Shows("[Label] I'll always be with you, Ana."));
		Type("Reset");
		// Answering No closes the question without clearing anything; only Yes reloads Game1 with
		// an empty name.
		Type("No");
		Assert.False(Shows("[Box] Forget everything and start again?"));
		Type("Reset");
		Type("Yes");
		Run(0.1f);
		Assert.Equal("Game1", Application.loadedLevelName);
		Assert.Equal("", PlayerPrefs.GetString("YourName"));
		Assert.Equal(new[] { "[Button] Español", "[Box] Who are you?", "[Button] Female", "[Button] Male" }, Engine.screen.Take(4));
	}

	[Fact]
	public void CrowFliesItsPathInALoop()
	{
		Start();
		var crow = GameObject.Find("Crow").transform;
		Run(2.5f);
		// Between 2.5 and 5.5 seconds the crow moves from the far end of its path (z 4 to 6) back
		// near the start (z 0 to 2).
		Assert.InRange(crow.position.z, 4, 6);
		Run(3);
		Assert.InRange(crow.position.z, 0, 2);
	}

	[Fact]
	public void SampleInfoShowsItsTextAndOpensTheAddress()
	{
		Scenes.Register();
		Application.LoadLevel("Sample");
		Run(0.2f);
		Assert.Contains(Engine.screen, line => line.StartsWith("[Label] iTween can spin"));
		var output = new StringWriter();
		// Console output is captured so the opened address can be checked.
		Console.SetOut(output);
		Type("http://itween.pixelplacement.com");
		Assert.Contains("open URL: http://itween.pixelplacement.com", output.ToString());
	}
}
