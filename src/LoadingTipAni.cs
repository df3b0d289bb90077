using UnityEngine;

/// <summary>
/// Loading动态显示
/// </summary>
public class LoadingTipAni : MonoBehaviour {

	//显示的Label及内容
	public UILabel contentLabel;


	//持续时间
	public int timeDuration = 5;

	//Label内容
	private string content = "....";

	//当前ticket
	private int time;

	//当前第几位
	private int count;

	// Use this for initialization
	void Start () {
		//初始化label
		contentLabel.text = "..";
		//ticks值
		time = timeDuration * 2;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// count is the index of the next dot to add; time starts at 2×timeDuration so the label
		// begins as "..".
		count = time / timeDuration;

		//交换的点
		if (time % timeDuration == 0 && count <= content.Length - 1) {
			contentLabel.text = contentLabel.text + content[count];
		} else if (count > content.Length - 1) {
			time = -1;
			contentLabel.text = string.Empty;
		}

		time ++;
	}
}
