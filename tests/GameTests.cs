/*
 * Each test drives a freshly built scene "main" through the host's text commands and then checks
 * GameManager fields and scene objects directly. The constructor seeds Random with 2 before Open,
 * so every test starts from the same scene and the same random numbers. Tests run one at a time
 * because Host and Engine hold the scene in static fields. Type feeds keys in batches of at most
 * ten, resetting motivation before each, and OpenPhoneWithMessages brings the game to phone mode
 * with messages on the timeline.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays scene "main" of the example host with its console commands, a job a test.
/// </summary>
public class GameTests {
	/// <summary>
	/// Read on each use, so after a reload it names the rebuilt manager.
	/// </summary>
	GameManager game => Host.game;

	public GameTests(){
		UnityEngine.Random.seed = 2;
		Host.Open();
	}

	static void Play(params string[] commands){
		foreach(string command in commands){
			Host.Run(command);
		}
	}

	static int Shown(GameObject[] objects) => objects.Count(o => o.activeSelf);

	/// <summary>Types keys with motivation held where the test needs it, so the drain does not stop typing.</summary>
	void Type(int keys, int motivation = 5){
		// Type(25) runs batches of 10, 10 and 5 keys, each a second or less of frames.
		for(; keys > 0; keys -= 10){
			game.motivation = motivation;
			Play("keys " + Math.Min(keys, 10));
		}
	}

	void OpenPhoneWithMessages(){
		// Five seconds let messages arrive; 1.2 s covers the one-second unlocking animation.
		Play("keys 1", "wait 5", "click phone", "wait 1.2");
		Assert.Equal("phone", game.mode);
	}

	[Fact]
	public void KeyStartsTheGameAndTheClock(){
		Play("keys 1");
		Assert.Equal("normal", game.mode);
		Assert.False(Host.start.activeSelf);
		Assert.Equal(0, game.time_rt.position.x);
		Play("wait 1");
		// The time bar moves one unit left per second.
		Assert.Equal(-1, game.time_rt.position.x);
	}

	[Fact]
	public void EveryFourthKeyMovesProgressAtMotivationTwo_NoneWithoutMotivation(){
		Play("keys 1", "keys 3");
		Assert.Equal(0, game.progress_rt.position.x);
		// Three keys after the start move nothing; 37 more take progress to 10.
		Play("keys 37");
		Assert.Equal(10, game.progress_rt.position.x);
		// Thirteen seconds drain motivation to 0, after which eight keys add no progress.
		Play("wait 13");
		Assert.Equal(0, game.motivation);
		Play("keys 8");
		Assert.Equal(10, game.progress_rt.position.x);
	}

	[Fact]
	public void BugShowsAndIsTypedAwayIn30Steps(){
		Play("keys 1");
		for(int i = 0; i < 200 && Shown(game.bug_icons) == 0; i++){
			Type(2);
		}
		float progress = game.progress_rt.position.x;
		Assert.True(progress > 30);
		Assert.Equal(1, Shown(game.bug_icons));
		// A bug sets the bug bar 30 units back; 87 keys leave one step, three more clear it, and
		// progress does not move meanwhile.
		Assert.Equal(-30, game.bug_progress_rt.position.x);
		// With a bug a step takes 3 taps at motivation 5.
		Type(29 * 3);
		Assert.Equal(1, Shown(game.bug_icons));
		Type(3);
		Assert.Equal(0, Shown(game.bug_icons));
		Assert.Equal(0, game.bug_progress_rt.position.x);
		Assert.Equal(progress, game.progress_rt.position.x);
	}

	[Fact]
	public void TwoBugsInTheFirstHalfPauseBugs_ClearingTheLastMotivates(){
		Play("keys 1");
		int seen = 0;
		for(int i = 0; i < 1000 && seen < 2; i++){
			int before = Shown(game.bug_icons);
			// Motivation 4 here; a round counts when the number of shown bugs rises.
			Type(1, 4);
			seen += Shown(game.bug_icons) - before > 0 ? 1 : 0;
		}
		Assert.Equal(2, seen);
		Assert.True(game.progress_rt.position.x <= 150);
		for(int i = 0; i < 1000 && Shown(game.bug_icons) > 0; i++){
			int before = Shown(game.bug_icons);
			Type(1, 4);
			Assert.True(Shown(game.bug_icons) <= before);
		}
		Assert.Equal(5, game.motivation);
	}

	[Fact]
	public void ClockDrainsMotivationAndRunningOutFails_ThenTheSceneReloads(){
		Play("keys 1", "wait 8");
		Assert.Equal(1, Shown(game.motivation_icons));
		// 300 seconds in all end the game in failure; ten more reload the scene, so Host.start is
		// then the rebuilt start screen.
		Play("wait 292");
		Assert.Equal("end", game.mode);
		Assert.True(game.fail.activeSelf);
		Assert.False(game.success.activeSelf);
		Play("wait 10");
		Assert.Equal("start", game.mode);
		Assert.True(Host.start.activeSelf);
		Assert.False(game.fail.activeSelf);
	}

	[Fact]
	public void TypingLongEnoughShowsSuccess(){
		Play("keys 1");
		for(int i = 0; i < 300 && game.mode == "normal"; i++){
			Type(10);
		}
		Assert.Equal("end", game.mode);
		Assert.True(game.success.activeSelf);
		Assert.False(game.fail.activeSelf);
	}

	[Fact]
	public void PhoneOpensUnlocksAndCloses_NotWhileCoffeeBrews(){
		Play("keys 1", "click phone");
		Assert.Equal("zoomin_phone", game.mode);
		Assert.True(game.unlocking_screen.activeSelf);
		Play("wait 1.2");
		Assert.Equal("phone", game.mode);
		Assert.True(game.timeline.activeSelf);
		Assert.False(game.locked_screen.activeSelf);
		Assert.False(game.unlocking_screen.activeSelf);
		Assert.Equal(game.phone_up.transform.position.y, game.phone.transform.position.y);
		Play("click wall", "wait 1.2");
		Assert.Equal("normal", game.mode);
		Assert.True(game.locked_screen.activeSelf);
		Assert.False(game.timeline.activeSelf);
		// A phone click while coffee brews leaves the mode unchanged.
		Play("click coffee_cup", "click phone");
		Assert.Equal("makin_coffee", game.mode);
	}

	[Fact]
	public void MessagesStackOnTheTimelineAndShowSenderAndText(){
		Transform timeline = game.timeline.transform;
		Play("keys 1");
		while(timeline.childCount == 0){
			Play("wait 0.02");
		}
		// Good messages (type 0) vibrate the closed phone.
		Assert.Equal(timeline.GetChild(0).GetComponent<MsgScript>().type == 0, game.vibrating);
		Play("wait 10");
		int count = timeline.childCount;
		Assert.True(count >= 3);
		for(int i = 1; i < count; i++){
			// Each message sits 0.32 below the one before, and the timeline's height is 0.1 plus
			// 0.32 per message: 1.06 for three.
			Assert.Equal(timeline.GetChild(i - 1).position.y - 0.32f, timeline.GetChild(i).position.y, 4);
		}
		Assert.Equal(0.1f + count * 0.32f, ((RectTransform)timeline).sizeDelta.y, 4);
		Play("click phone", "wait 1.2");
		for(int i = 0; i < count; i++){
			Assert.Matches("^[A-Z]+ SAYS:$", timeline.GetChild(i).Find("Title").GetComponent<Text>().text);
			Assert.NotEqual("", timeline.GetChild(i).Find("Msg").GetComponent<Text>().text);
		}
	}

	[Fact]
	public void LikeMotivatesOnce(){
		OpenPhoneWithMessages();
		Play("like 1");
		// Liking lifts motivation from two faces to three; the second like is refused, as the
		// button is no longer interactable.
		Assert.Equal(3, Shown(game.motivation_icons));
		Assert.False(game.timeline.transform.GetChild(0).Find("like").GetComponent<Button>().interactable);
		Play("like 1");
		Assert.Equal(3, Shown(game.motivation_icons));
	}

	[Fact]
	public void EffectsRemoveThemselvesWhenTheirParticlesEnd(){
		OpenPhoneWithMessages();
		Transform fx = GameObject.Find("Fx_group").transform;
		Play("like 1");
		// Two effects appear and, with the 1-second lifetime Host gives effect prefabs, are gone a
		// second later.
		Assert.Equal(2, fx.childCount);
		Play("wait 1");
		Assert.Equal(0, fx.childCount);
	}

	[Fact]
	public void CoffeeBrewsFillsTheCupAndCaffeinates_ASecondCupSoonAfterShakes(){
		GameObject fill = game.coffee.GetComponent<CoffeeController>().coffee;
		Play("keys 1", "click coffee_cup");
		Assert.Equal("makin_coffee", game.mode);
		Play("wait 1.2");
		Assert.Equal("coffee_done", game.mode);
		Assert.True(fill.activeSelf);
		Assert.True(game.time_rt.position.x < -5);
		Play("wait 1");
		Assert.Equal("normal", game.mode);
		Assert.Equal(2, Shown(game.coffee_icons));
		Assert.Equal(0, Shown(game.motivation_icons));
		// A click while the cup is still full changes neither mode nor fill; the fill is gone two
		// seconds later.
		Play("click coffee_cup");
		Assert.Equal("normal", game.mode);
		Assert.True(fill.activeSelf);
		Play("wait 2");
		Assert.False(fill.activeSelf);
		Play("wait 8");
		Assert.Equal(0, Shown(game.coffee_icons));
		Assert.False(game.shaking);
		// With the coffee icons gone, a further cup sets shaking.
		Play("click coffee_cup", "wait 2.2");
		Assert.Equal("normal", game.mode);
		Assert.True(game.shaking);
	}

	[Fact]
	public void KeyStrokesFlipPagesAndProgressStepsSwitchSets(){
		GameObject[] sets = game.monitor_effect.sets;
		Play("keys 1");
		// At motivation 1, 99 keys keep set 1 on its first page and the 100th shows pic_1.
		Type(98, 1);
		Assert.True(sets[1].transform.Find("pic_0").gameObject.activeSelf);
		Type(1, 1);
		Assert.False(sets[1].transform.Find("pic_0").gameObject.activeSelf);
		Assert.True(sets[1].transform.Find("pic_1").gameObject.activeSelf);
		while(game.progress_rt.position.x < 49){
			Type(1);
		}
		Assert.True(sets[1].activeSelf);
		// Set 1 gives way to set 0 when progress reaches 50.
		while(game.progress_rt.position.x < 50){
			Type(1);
		}
		Assert.False(sets[1].activeSelf);
		Assert.True(sets[0].activeSelf);
		// Set 0 is left on a later page; when it comes back it shows its first page, where strokes count from.
		while(sets[0].activeSelf){
			Type(1);
		}
		Assert.False(sets[0].transform.Find("pic_0").gameObject.activeSelf);
		while(!sets[0].activeSelf){
			Type(1);
		}
		Assert.True(sets[0].transform.Find("pic_0").gameObject.activeSelf);
		Assert.Equal(1, Shown(Enumerable.Range(0, 5).Select(i => sets[0].transform.Find("pic_" + i).gameObject).ToArray()));
	}

	[Fact]
	public void KeyPressesTypeTheSnippetAndClearAt700(){
		Play("keys 21");
		// 21 keys give 20 characters, so one key adds none; the 680 that follow add one each to
		// reach 700, and the next key clears the text.
		Assert.Equal("void addMsg(){<br />", Host.code.text);
		Type(680, 1);
		Assert.Equal(700, Host.code.text.Length);
		Play("keys 1");
		Assert.Equal("", Host.code.text);
	}

	[Fact]
	public void EscapeQuitsInNormalModeOnly(){
		// The first Escape, like any key, starts the game instead of quitting.
		Play("esc");
		Assert.Equal("normal", game.mode);
		Assert.False(Engine.quit);
		Play("esc");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PhoneShowsTheTimeAsHoursAndMinutes(){
		Play("keys 1");
		string shown = game.phone_datetime.GetComponent<Text>().text;
		// The minute may turn between the two readings, so the minute before also passes.
		Assert.Contains(shown, new[] { DateTime.Now.AddMinutes(-1).ToString("HH:mm"), DateTime.Now.ToString("HH:mm") });
	}
}
