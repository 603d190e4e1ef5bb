/*
 * Fakes typing code on screen: while the player has motivation, each key press shows one more
 * character of the fixed snippet in content. Once the shown text reaches 700 characters, the
 * display is cleared and typing restarts from the beginning.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoCodeScript : MonoBehaviour {
	private GameManager game_manager;
	/// <summary>
	/// Characters to show on the next key press; it runs one ahead of what is on screen.
	/// </summary>
	private int char_count;
	public Text text;
	string content =
	"void addMsg(){<br />\t\tint type = Random.Range(0, msg_types.Length);<br />\t\tmsg = msg_types[type];\n\t\tif(mode == 'phone'){\n\t\t\taudio.PlayOneShot(Resources.Load<AudioClip>('Sounds/pop'));\n\t\t} else {\n\t\t\tif(type == 0 || type == 3){\n\t\t\t\tvibratePhone (0.6f, 0.01f);\n\t\t\t}\n\t\t}\n\t\tfloat pos_y = msg_margin_top + (msg_count * (msg.GetComponent<MsgScript>().height + msg_padding));\n\t\tmsg_count++;\n\t\tGameObject m = (GameObject)Instantiate(msg, new Vector3(0,-pos_y,0), Quaternion.identity);\n\t\tm.transform.SetParent(timeline.transform, false);\n\t\t\t\ttimeline.GetComponent<RectTransform>().sizeDelta = new Vector2(1, msg_margin_top + (msg_count * (msg.GetComponent<MsgScript>().height + msg_padding)));\n\t\t//m.GetComponent<RectTransform>().position = new Vector3(0,0,0);\n\t\tInvoke('addMsg', Random.Range(msg_rate_min, msg_rate_max));}";
	


	void Start(){
		game_manager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	void Update () {

		if(game_manager.motivation > 0){
			if(Input.anyKeyDown){
				if(text.text.Length >= 700){
					text.text = string.Empty;
					char_count = 0;

				} else {
					// Substring runs before the increment, so the first press shows an empty
					// string and press n shows n - 1 characters.
					text.text = content.Substring(0,char_count);
					char_count ++;
				}
			}	

		}

	}
}
