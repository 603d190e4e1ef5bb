/*
 * Fills in a message card when it spawns: Start picks a random sender and a random line from one
 * pair of lists, chosen by type. It writes them to the child Text objects named Title and Msg.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgScript : MonoBehaviour {

	/// <summary>
	/// Card height in timeline units, read by GameManager to stack cards and size the timeline.
	/// </summary>
	public float height;
	/// <summary>
	/// Type 0 uses the good lists; any other value uses the bad ones.
	/// </summary>
	public int type; // 0 good, 1, bad


	private string[] good_names = {
		"FRED",
		"BOB",
		"MELVIN",
		"DAN",
		"RAUL",
		"MAGGIE",
		"BEATRICE",
		"SAM",
		"ANGIE",
		"ADRIAN",
		"JOHN",
		"JOEY"
	};

	private string[] bad_names = {
		"MIKE",
		"ARTHUR",
		"JOEY",
		"JESSE",
		"ANNA",
		"NICOLE",
		"MOM",
		"DAD"		
	};

	/// <summary>
	/// Encouraging lines, shown on type 0 cards.
	/// </summary>
	private string[] good_texts = {
		"Hey! Don't give up just yet. You can do it!",
		"Cheers pal! You're doin' great!",
		"I wanna play it already!",
		"C'mon! Show'em what you got!",
		"Don't get stressed, relax, you'll get there ;)",
		"Yummy coffee is your friend. But don't abuse it! It has, feelings...",
		"I'm here if you need anything",
		"I wanna play I wanna play I wanna play",
		"Hit me with that build! I'm gonna test yo",
		"ARRRRRGGGH can't wait!",
		"Wow your work is awesome!",
		"Don't forget you have to eat, and sleep, sleep is overrated tho :P",
		"Can I test your game?",
		"I want to test it!",
		"That looks amazing!"

	};

	/// <summary>
	/// Everyday lines, shown on cards of any other type.
	/// </summary>
	private string[] bad_texts = {
		"I'm on my way home",
		"Are you guys going out later?",
		"Remember that thing you had to do?",
		"I'm going to be late tonight",
		"Honey, don't forget to do the tasks I asked you, ok?",
		"My car broke down. I'm pissed",
		"My boss is an asshole, you won't believe what he did this time...",
		"I'm bored to death. You doing something tonight",
		"Not very talkative lately are you?",
		"Do you think I should go to Fred's party next weekend?",
		"I'm not thinking straight, I think we should talk, if you can, ok?",
		"What are you doing next weekend?",
		"You need to go out more often",
		"I may have a problem with my phone",
		"What's up"	
	};



	private string[] images;

	void Start () {
	
		if(type == 0){
			// Random.Range with ints excludes the upper bound, so every entry can be picked and no
			// index runs past the end.
			transform.Find("Title").GetComponent<Text>().text = good_names[UnityEngine.Random.Range(0,good_names.Length)] + " SAYS:";
			transform.Find("Msg").GetComponent<Text>().text = good_texts[UnityEngine.Random.Range(0,good_texts.Length)];
		} else {
			transform.Find("Title").GetComponent<Text>().text = bad_names[UnityEngine.Random.Range(0,bad_names.Length)] + " SAYS:";
			transform.Find("Msg").GetComponent<Text>().text = bad_texts[UnityEngine.Random.Range(0,bad_texts.Length)];
		}
	}
	
}
