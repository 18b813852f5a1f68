/*
 * Drives the example's scenes one 1/30 s frame at a time and checks the game scripts by what they
 * leave on objects and what they print. Every test first loads a scene, which drops the objects of
 * the one before, but static values such as Time.timeScale and the victory counts outlive a load,
 * so the constructor resets the time scale and tests run one at a time. The deal of actions to
 * nodes is random, so tests move a cursor straight onto the node holding the action they need.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md and the rules they rest on, played through the example's scenes.
/// </summary>
public class Jobs
{
	/// <summary>
	/// Player 1's action key; RightControl acts for player 2.
	/// </summary>
	const KeyCode Fire = KeyCode.Space;

	/// <summary>
	/// xUnit makes a new instance per test, so this runs before each one; earlier tests may leave
	/// the time scale at 0.3 or 0.5.
	/// </summary>
	public Jobs ()
	{
		Time.timeScale = 1f;
		Scenes.Register();
	}

	/// <summary>
	/// LoadScene only marks the scene; the frame builds it and runs the first Awake, Start and
	/// Update.
	/// </summary>
	static void Load (string scene)
	{
		SceneManager.LoadScene(scene);
		Play(1);
	}

	static void Play (int frames, params KeyCode[] keys)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(1 / 30f, keys);
		}
	}

	static string Heard (Action act)
	{
		var console = Console.Out;
		var heard = new StringWriter();
		Console.SetOut(heard);
		act();
		Console.SetOut(console);
		return heard.ToString();
	}

	/// <summary>
	/// Runs the button's action directly, without the active-panel check Program applies.
	/// </summary>
	static void Click (string button) => Scenes.buttons[button]();

	static PlayerVehicle Vehicle (int player) => Scenes.cursors[player].playerVehicle;

	/// <summary>
	/// A fresh tank has 5 hitpoints, so five hits wreck it.
	/// </summary>
	static void Kill (int player)
	{
		for (int i = 0; i < 5; i++)
		{
			Vehicle(player).TakeDamage();
		}
	}

	/// <summary>
	/// The deal is random: the cursor goes to the node that holds the action.
	/// </summary>
	static GearPath Put (int player, int action)
	{
		var cursor = Scenes.cursors[player];
		cursor.pathCurrent = Scenes.boards[player].First(node => node.intFunction == action);
		// Placing the cursor on the node as well leaves no easing offset.
		cursor.transform.position = cursor.pathCurrent.transform.position;
		return cursor.pathCurrent;
	}

	/// <summary>
	/// No arena, so no wall stands between the tanks.
	/// </summary>
	static void OpenMatch ()
	{
		Load("match");
		Scenes.arenas.groupLevel.ForEach(arena => arena.SetActive(false));
	}

	[Fact]
	public void TitleZeroesVictories ()
	{
		ResultMultiplayer.playerVictories1 = 2;
		ResultMultiplayer.playerVictories2 = 1;
		Load("title");
		Assert.Equal((0, 0), (ResultMultiplayer.playerVictories1, ResultMultiplayer.playerVictories2));
	}

	[Fact]
	public void PlayClicksAndLoadsTheMatch ()
	{
		Load("title");
		Assert.Contains("sound: click", Heard(() => Click("play")));
		Play(1);
		Assert.Equal("match", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HelpShowsAndHides ()
	{
		Load("title");
		Click("help");
		Assert.True(Scenes.helpPanel.activeSelf);
		Click("help");
		Assert.False(Scenes.helpPanel.activeSelf);
	}

	[Fact]
	public void LogoSoundsAndShakes ()
	{
		Load("title");
		Assert.Equal("sound: easter egg\nanimation: shake\n", Heard(() => Click("logo")));
	}

	[Fact]
	public void QuitClicksAndQuits ()
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		Load("title");
		Application.quitting += onQuit;
		Assert.Contains("sound: click", Heard(() => Click("quit")));
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void DealPutsEachActionOnOneNodeWithItsIconAndLinksBothWays ()
	{
		Load("match");
		foreach (var board in Scenes.boards)
		{
			// Eight actions, 0 to 7, and one empty node, -1, each exactly once per board.
			Assert.Equal(Enumerable.Range(-1, 9), board.Select(node => node.intFunction).OrderBy(action => action));
			Assert.All(board.Where(node => node.intFunction >= 0), node => Assert.Equal(Scenes.actionNames[node.intFunction], node.imageFunctionIcon.sprite.name));
			for (int i = 0; i < 9; i++)
			{
				Assert.Same(i % 3 < 2 ? board[i + 1] : null, board[i].pathR);
				Assert.Same(i < 6 ? board[i + 3] : null, board[i].pathD);
			}
		}
	}

	[Fact]
	public void LinkSetOnBothEndsIsKept ()
	{
		// Links set in the scene on both ends, one of them skipping node 1, must survive the
		// scene's start.
		SceneManager.Register("one-way", () =>
		{
			Scenes.Match();
			Scenes.boards[0][0].pathR = Scenes.boards[0][1];
			Scenes.boards[0][2].pathL = Scenes.boards[0][0];
		});
		Load("one-way");
		Assert.Same(Scenes.boards[0][1], Scenes.boards[0][0].pathR);
		Assert.Same(Scenes.boards[0][0], Scenes.boards[0][2].pathL);
	}

	[Fact]
	public void CursorsMoveAlongLinksEaseToTheirNodeAndShakeWithoutALink ()
	{
		Load("match");
		var cursor = Scenes.cursors[1];
		var node = Scenes.boards[1][5];
		float Off () => (cursor.transform.position - node.transform.position).magnitude;
		// W moves player 1's cursor up from node 4 to 1, RightArrow player 2's right from 4 to 5;
		// nodes are 40 apart, so easing leaves it 1 to 39 off.
		Play(1, KeyCode.W, KeyCode.RightArrow);
		Assert.Equal((Scenes.boards[0][1], node), (Scenes.cursors[0].pathCurrent, cursor.pathCurrent));
		Assert.InRange(Off(), 1f, 39f);
		Play(30);
		Assert.InRange(Off(), 0f, 0.01f);
		// Node 5 has no right link; pressing again after a release gives a second key-down.
		Play(1, KeyCode.RightArrow);
		Play(1);
		Play(1, KeyCode.RightArrow);
		Assert.Same(node, cursor.pathCurrent);
		Assert.NotEqual(0f, Off());
	}

	[Theory]
	[InlineData(0, 0f, 30f)]
	[InlineData(1, 0f, 150f)]
	[InlineData(2, 1.25f, 270f)]
	[InlineData(3, 2.6f, 270f)]
	[InlineData(4, -1.25f, 270f)]
	[InlineData(5, -2.6f, 270f)]
	public void DrivingTurnsOrReachesItsCappedSpeedWithTheEngineSoundAndStopsWhenReleased (int action, float speed, float heading)
	{
		Load("match");
		Put(0, action);
		var vehicle = Vehicle(0).transform;
		Assert.Equal(speed != 0, Heard(() => Play(30, Fire)).Contains("sound: engine"));
		float x = vehicle.position.x;
		Play(30, Fire);
		// Measured over the second second: turning adds 120° over both seconds from 270 (390 → 30
		// left, 150 right); driving keeps 270 and moves at its cap, 1.25 or 2.6 a second.
		Assert.Equal((speed, heading), ((float)Math.Round(vehicle.position.x - x, 2), (float)Math.Round(vehicle.eulerAngles.z)));
		Assert.Equal(speed != 0, Heard(() => Play(30)).Contains("sound stops: engine"));
		x = vehicle.position.x;
		Play(1);
		Assert.Equal(x, vehicle.position.x);
	}

	[Fact]
	public void EmptyNodeShakesTheCursorOnlyWhenTheKeyGoesDown ()
	{
		Load("match");
		var node = Put(0, -1).transform;
		float Off () => (Scenes.cursors[0].transform.position - node.position).magnitude;
		// Down, up, down shakes again; holding the key for 30 frames lets the cursor settle.
		Play(1, Fire);
		Play(1);
		Play(1, Fire);
		Assert.NotEqual(0f, Off());
		Play(30, Fire);
		Assert.InRange(Off(), 0f, 0.01f);
	}

	[Fact]
	public void RocketFliesFromAheadOncePerCooldownAndBurstsOnATankOrAWall ()
	{
		OpenMatch();
		Put(0, 6);
		// Two seconds of Fire give one shot; the rocket bursts within 0.5 + 0.1 of player 2 at x =
		// 4, so at x from 3.4.
		var heard = Heard(() => Play(60, Fire));
		Assert.Single(Regex.Matches(heard, "sound: shoot"));
		Assert.Contains("particles: burst at (3.", heard);
		Assert.Equal((5, 4), (Vehicle(0).hitpointsCurrent, Vehicle(1).hitpointsCurrent));
		var arena = Scenes.arenas.groupLevel[0];
		arena.SetActive(true);
		// A wall of radius 1 in the middle stops the next rocket at negative x, and player 2 keeps
		// 4 hitpoints.
		arena.transform.GetComponentsInChildren<Collider2D>()[0].transform.position = new Vector3(0, 0);
		Assert.Contains("particles: burst at (-", Heard(() => Play(40, Fire)));
		Assert.Equal(4, Vehicle(1).hitpointsCurrent);
	}

	[Theory]
	[InlineData(180f, 4, 5)]
	[InlineData(0f, 5, 4)]
	public void ShieldTurnsBackARocketFromBehindButNotOneHeadOn (float turn, int hitpoints1, int hitpoints2)
	{
		OpenMatch();
		Put(0, 6);
		Put(1, 7);
		// Player 2 starts facing player 1; only with the 180° turn does the shield send the rocket
		// back to hit player 1.
		Vehicle(1).transform.Rotate(Vector3.forward * turn);
		Play(1, Fire);
		Play(15);
		var heard = Heard(() => Play(30, KeyCode.RightControl));
		Play(40);
		Assert.Equal(hitpoints2 == 5, heard.Contains("sound: deflect"));
		Assert.Equal((hitpoints1, hitpoints2), (Vehicle(0).hitpointsCurrent, Vehicle(1).hitpointsCurrent));
	}

	[Fact]
	public void ShieldStaysUpForItsDurationAndRisesAgainOnlyAfterItsCooldown ()
	{
		Load("match");
		var shield = Vehicle(1).objectShield;
		Put(1, 7);
		Play(1, KeyCode.RightControl);
		Assert.True(shield.activeSelf);
		// Down after 31 more frames; a press right away is ignored, one after 120 more frames
		// raises it.
		Play(31);
		Assert.False(shield.activeSelf);
		Play(1, KeyCode.RightControl);
		Assert.False(shield.activeSelf);
		Play(120);
		Play(1, KeyCode.RightControl);
		Assert.True(shield.activeSelf);
	}

	[Fact]
	public void DamageShowsOnTheGaugeWithAFadingFlashAndAWreckDarkensOnceAndIgnoresEveryAction ()
	{
		Load("match");
		var vehicle = Vehicle(1);
		var gauge = vehicle.imageHitpointGauge;
		vehicle.TakeDamage();
		Play(1);
		// Losing one of 5 hitpoints fills 4 / 5 = 0.8; the flash shifts the green and fades back
		// within 30 frames.
		Assert.Equal(0.8f, gauge.fillAmount, 3);
		Assert.NotEqual(Scenes.gaugeColor.g, gauge.color.g, 1);
		Play(30);
		Assert.Equal(Scenes.gaugeColor.g, gauge.color.g, 2);
		var body = vehicle.GetComponentsInChildren<SpriteRenderer>()[0];
		Kill(1);
		// A hit on the wreck leaves the body's red at 0.2.
		vehicle.TakeDamage();
		Assert.Equal(0.2f, body.color.r, 3);
		for (int action = 0; action < 8; action++)
		{
			Put(1, action);
			Assert.DoesNotContain("sound", Heard(() => Play(30, KeyCode.RightControl)));
			// For every action the wreck stays at x = 4, heading 90, shield down, with no sound.
			Assert.Equal((4f, 90f, false), (vehicle.transform.position.x, vehicle.transform.eulerAngles.z, vehicle.objectShield.activeSelf));
		}
	}

	[Fact]
	public void OneArenaIsLeftAndTheSpinnerTurnsAtItsRate ()
	{
		Load("match");
		Assert.Single(Scenes.arenas.groupLevel, arena => arena.activeSelf);
		var spinning = Scenes.arenas.groupLevel[1];
		spinning.SetActive(true);
		float before = spinning.transform.eulerAngles.z;
		Play(30);
		// 120° in 30 frames, so 120° a second, wrapped at 360.
		Assert.Equal((before + 120) % 360, spinning.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void TimerCountsDownInScaledTimeRoundedUpAndStaysAtZeroShowingTheEnd ()
	{
		Load("match");
		var timer = Scenes.timer;
		Time.timeScale = 0.5f;
		Play(30);
		// The load frame ran at scale 1 (1/30 s) and 30 frames at 0.5 took 0.5 s: 60 − 0.033 − 0.5
		// = 59.47, shown rounded up as 60.
		Assert.Equal((59.47f, "60"), ((float)Math.Round(timer.timer, 2), timer.textTimer.text));
		Time.timeScale = 1f;
		// Reaching zero within two frames does not yet show the end; 30 frames later it shows,
		// with the timer held at 0.
		timer.timer = 0.05f;
		Play(2);
		Assert.False(timer.objectEndTime.activeSelf);
		Play(30);
		Assert.Equal((0f, "0", true), (timer.timer, timer.textTimer.text, timer.objectEndTime.activeSelf));
	}

	[Fact]
	public void TimerBlinksOnlyBelowItsWarning ()
	{
		Load("match");
		var text = Scenes.timer.textTimer;
		Scenes.timer.timer = 15.2f;
		var reds = new List<float>();
		for (int frame = 0; frame < 20; frame++)
		{
			Play(1);
			reds.Add(text.color.r);
		}
		// From 15.2 s the first five frames show no red; red then comes and goes.
		Assert.All(reds.Take(5), red => Assert.Equal(0f, red));
		Assert.Contains(1f, reds);
		Assert.Contains(0f, reds.Skip(reds.IndexOf(1f)));
	}

	[Fact]
	public void SpikesCloseInToTheirThresholdAndHurtALivingTankOnceButNotAWreck ()
	{
		Load("match");
		Kill(0);
		Scenes.timer.timer = 0f;
		// Player 1 is a wreck before the spikes arrive: only player 2 loses a hitpoint, once, with
		// one burst, and the spikes close from 8 to between 2.9 and 3.
		var heard = Heard(() => Play(400));
		Assert.Equal((0, 4), (Vehicle(0).hitpointsCurrent, Vehicle(1).hitpointsCurrent));
		Assert.Single(Regex.Matches(heard, "particles: burst"));
		Assert.All(Scenes.timer.objectEndTime.transform.GetComponentsInChildren<Spike>(), spike => Assert.InRange(spike.transform.localPosition.magnitude, 2.9f, 3f));
	}

	[Theory]
	[InlineData(0, -1, "PLAYER 2 WINS!", "0 : 1")]
	[InlineData(1, -1, "PLAYER 1 WINS!", "1 : 0")]
	[InlineData(0, 1, "DRAW!", "0 : 0")]
	public void FirstTankDownEndsTheMatchInSlowMotionWithTheResult (int first, int second, string header, string score)
	{
		Load("title");
		Load("match");
		// The first tank down slows time to 0.3 by the next frame; a second kill during it makes a
		// draw, and 110 frames later time is back at 1.
		Kill(first);
		Play(1);
		Assert.Equal(0.3f, Time.timeScale);
		if (second >= 0)
		{
			Kill(second);
		}
		Play(110);
		var result = Scenes.result;
		Assert.Equal((header, score, 1f, 0.8f), (result.textResultHeader.text, result.textResultScore.text, Time.timeScale, result.imageResultWindow.color.a));
	}

	[Fact]
	public void RestartKeepsTheScoreAndTitleGoesBackToTheTitle ()
	{
		Load("title");
		Load("match");
		Kill(1);
		Play(110);
		Click("restart");
		Play(1);
		// Restart rebuilds the match with full hitpoints and keeps player 1's victory.
		Assert.Equal((5, 1), (Vehicle(1).hitpointsCurrent, ResultMultiplayer.playerVictories1));
		Click("title");
		Play(1);
		Assert.Equal("title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void EscapeHeldOverTwoSecondsReturnsToTheTitleAndLettingGoStartsAgain ()
	{
		Load("match");
		// 50 frames of Escape, under two seconds, twice with a release between, stay in the match;
		// 61 frames, just over two, leave it on the next frame.
		Play(50, KeyCode.Escape);
		Play(1);
		Play(50, KeyCode.Escape);
		Play(1);
		Assert.Equal("match", SceneManager.GetActiveScene().name);
		Play(61, KeyCode.Escape);
		Play(1);
		Assert.Equal("title", SceneManager.GetActiveScene().name);
	}
}
