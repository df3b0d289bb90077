/*
 * Manor building view. Awake hides the animation until InitUI gets data; InitUI then shows it,
 * moves the building to the server's posX/posY and fills the info panel. Entering forwards to the
 * JuXianZhuang scene and hands the stored data to JuXianZhuangDialog and noHeroItemAddCtrl.
 */
using UnityEngine;

public class JuXianZhuangCtrl : MonoBehaviour 
{
	public GameObject bgJuXian;
	public FengDiItemInfoCtrl infoCtrl;
	public GameObject anim;

	private JuXianZhuangData _data;

	void OnEnable()
	{
	}

	void Awake()
	{
		playAnim(false);
	}

	void Start () {

	}
	
	void Update () {}

	public void GuideJuXianZhuang()
	{
		// The guide step is shown only when the player's level equals the open level exactly.
		if(RoleData.Own().Lv == LevelOpenSystem.openLv(15))
		{
			StoryGuideDialogCtrl.JudgeAndShowNext(30,9,this.gameObject);
		}
	}
	
	public void InitUI(JuXianZhuangData data)
	{
		_data = data;
		playAnim(true);

		Vector3 originVec = new Vector3(data.posX,data.posY,0);
		transform.localPosition = originVec;
		infoCtrl.InitUI(_data.lv, _data.max_lv, _data.name);
	}

	void playAnim(bool isPlay)
	{
		anim.SetActive(isPlay);
	}

	void OnClickJuXianZhuang()
	{
		OnClickEnterJuXian();
	}

	void OnCkickUpLevel()
	{
		UpJuXianZhuangCtrl.Show(_data,this);
	}

	void OnClickEnterJuXian()
	{
		App.Forward(Scenes.JuXianZhuang);
		JuXianZhuangDialog._data = _data;
		noHeroItemAddCtrl.setJuxianZhuangData(_data, this);
	}
}
