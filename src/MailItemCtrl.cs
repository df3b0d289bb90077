using UnityEngine;

/// <summary>
/// One mail in the mail box's list: its title, the days it is kept, read or not, its awards taken
/// or not; a click opens it.
/// </summary>
public class MailItemCtrl : MonoBehaviour
{
	public UILabel title;
	public UILabel leftDays;
	public UILabel awardState;
	public GameObject unreadSymbol;

	private MailBoxCtrl _box;
	private EmailList _mail;

	public static MailItemCtrl Show(MailBoxCtrl box, GameObject item, Transform parent, EmailList mail)
	{
		GameObject go = Object.Instantiate(item) as GameObject;
		// Unread first, then the newest.
		go.name = "mail_" + (mail.Look_over ? 1 : 0) + "_" + (99999999 - mail.ID).ToString("00000000");
		Transform trans = go.transform;
		trans.parent = parent;
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;
		MailItemCtrl ctrl = go.GetComponent<MailItemCtrl>();
		ctrl.SetData(box, mail);
		return ctrl;
	}

	private void SetData(MailBoxCtrl box, EmailList mail)
	{
		_box = box;
		_mail = mail;
		title.text = mail.Title;
		leftDays.text = Strings._(Strings.mailLeftDay, true).Replace("#", mail.Number_Of_Days.ToString());
		unreadSymbol.SetActive(!mail.Look_over);
		awardState.text = !mail.IsReward ? string.Empty : Strings._(mail.Isget ? Strings.mailHasGet : Strings.mailHasNotGet, true);
	}

	void OnClickItem()
	{
		_box.OpenMail(_mail);
	}
}
