/*
 * Awake labels the screen and picks the starting tab, and Start asks the server for the mail list.
 * Each reply replaces _mails, and RefreshList rebuilds the grid from the mails whose source
 * matches _sourceType. OpenMail fetches one mail into _openMail, which ShowMail, OnClickGet and
 * OnClickDelete then work on. Every request is asynchronous, so the screen changes only inside the
 * reply callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 邮箱 | the mail box: the player's mails of one source (system, arena, faction: the tabs) listed
/// through Emailsystem, one opened with its text and awards, its awards taken, mails deleted.
/// </summary>
public class MailBoxCtrl : MonoBehaviour
{
	public UIGrid grid;
	public UILabel[] tabLabels;
	public UICheckbox[] tabs;
	public GameObject mailContent;
	public UILabel mailTitle;
	public UILabel mailText;
	public GameObject awardsAnchor;
	public GameObject btnGet;
	public UILabel btnGetLabel;
	public UILabel btnDeleteLabel;
	public UILabel btnDeleteReadLabel;

	private GameObject _item;
	/// <summary>
	/// Holds the mails of every source, so switching tabs only filters this list again and sends no
	/// request.
	/// </summary>
	private List<EmailList> _mails = new List<EmailList>();
	private EmailSourceType _sourceType = EmailSourceType.System;
	/// <summary>
	/// Null until an OpenMail reply arrives and again after a delete, which is why Get and Delete
	/// return early on null.
	/// </summary>
	private EmailModel _openMail;

	void Awake()
	{
		_item = Resources.Load("ScenePrefabs/Mail/MailItem") as GameObject;
		for (int i = 0; i < tabLabels.Length; i++)
		{
			// MailCheckBoxLabel is indexed like tabLabels, so it needs at least as many entries.
			tabLabels[i].text = Strings._(Strings.MailCheckBoxLabel[i], true);
		}
		btnGetLabel.text = Strings._(Strings.Get, true);
		btnDeleteLabel.text = Strings._(Strings.DeleteEmail, true);
		btnDeleteReadLabel.text = Strings._(Strings.OneToDelEmail, true);
		// The faction screen opens the box on the faction's mails.
		if (App.Session["EmailTag"] != null)
		{
			if (App.Session["EmailTag"].ToString() == "shiliEmail")
			{
				_sourceType = EmailSourceType.ShiLi;
			}
			// The tag is cleared, so the next opening that does not set it starts on the default
			// System tab.
			App.Session["EmailTag"] = null;
		}
		// The tabs array is indexed by EmailSourceType's numeric values, so its order must follow
		// the enum.
		tabs[(int)_sourceType].isChecked = true;
		mailContent.SetActive(false);
	}

	void Start()
	{
		GetEmailList();
	}

	private void GetEmailList()
	{
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		DataHelper.GetInstance().SendDataAsync(NetDef.MAIN_SOCIAL, NetDef.REQ_SUB_GET_EMAILLIST, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string, object> dicRst)
		{
			_mails = Emailsystem.GetInstance().GetEmailList(dicRst);
			RefreshList();
		}, null);
	}

	private void RefreshList()
	{
		// The items are rebuilt from _mails on every call, so a changed flag such as Look_over or
		// Isget appears after the next refresh.
		Common.ClearAllOldContents(grid.transform, true);
		for (int i = 0; i < _mails.Count; i++)
		{
			if (_mails[i].GetEmailSourceType == _sourceType)
			{
				MailItemCtrl.Show(this, _item, grid.transform, _mails[i]);
			}
		}
		grid.repositionNow = true;
	}

	/// <summary>
	/// The tabs are one radio group, in EmailSourceType's order.
	/// </summary>
	void OnCheckTab(bool isChecked)
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			// Only a checked tab that differs from the current source acts; an unchecking call or
			// a click on the current tab changes nothing.
			if (isChecked && tabs[i].isChecked && (EmailSourceType)i != _sourceType)
			{
				_sourceType = (EmailSourceType)i;
				mailContent.SetActive(false);
				RefreshList();
			}
		}
	}

	/// <summary>
	/// 查看邮件: the server marks it read; its text and awards are shown beside the list.
	/// </summary>
	public void OpenMail(EmailList mail)
	{
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		sendMessage.Add("email_id", mail.ID);
		DataHelper.GetInstance().SendDataAsync(NetDef.MAIN_SOCIAL, NetDef.REQ_SUB_GET_EMAIL, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string, object> dicRst)
		{
			_openMail = Emailsystem.GetInstance().GetEmailSuccess(mail, dicRst);
			// Marked read locally, so the redraw drops the unread dot without fetching the list
			// again.
			mail.Look_over = true;
			RefreshList();
			ShowMail();
		}, null);
	}

	private void ShowMail()
	{
		mailContent.SetActive(true);
		mailTitle.text = _openMail.List.Title;
		// The reply is expected to carry a "content" entry.
		mailText.text = _openMail.Content["content"].ToString();
		Common.ClearAllOldContents(awardsAnchor.transform, true);
		List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(_openMail.Content, false, "s_awards_yl");
		for (int i = 0; i < awards.Count; i++)
		{
			// Awards are spaced 110 units apart, so the third one sits at x = 220.
			AwardItemUICtrl.Show(awards[i], awardsAnchor, new Vector3(i * 110, 0, 0));
		}
		// After a successful get sets Isget, the ShowMail call in that reply hides the button.
		btnGet.SetActive(_openMail.List.IsReward && !_openMail.List.Isget);
	}

	/// <summary>
	/// 领取邮件资源: the awards come back as the reply's s_awards, shown and added to the player.
	/// </summary>
	void OnClickGet()
	{
		if (_openMail == null)
		{
			return;
		}
		EmailList mail = _openMail.List;
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		sendMessage.Add("email_id", mail.ID);
		// The flag is raised only for the span of this request and lowered first in its reply,
		// whatever the result.
		NetLoading.needShowAwardsDialog = true;
		DataHelper.GetInstance().SendDataAsync(NetDef.MAIN_SOCIAL, NetDef.REQ_SUB_GET_RESOURCE, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string, object> dicRst)
		{
			NetLoading.needShowAwardsDialog = false;
			// On any non-zero result only a message is shown, and the mail keeps its state.
			if (int.Parse(dicRst["result"].ToString()) != 0)
			{
				AlertManager.ShowMini(Strings._(Strings.EmailResourceError, true));
				return;
			}
			mail.Isget = true;
			AlertManager.ShowMini(Strings._(Strings.EmailResourceSuccess, true));
			RefreshList();
			ShowMail();
		}, null);
	}

	void OnClickDelete()
	{
		if (_openMail == null)
		{
			return;
		}
		EmailList mail = _openMail.List;
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		sendMessage.Add("email_id", mail.ID);
		DataHelper.GetInstance().SendDataAsync(NetDef.MAIN_SOCIAL, NetDef.REQ_SUB_DEL_EMAIL, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string, object> dicRst)
		{
			if (int.Parse(dicRst["result"].ToString()) != 0)
			{
				AlertManager.ShowMini(Strings._(Strings.DelEmailError, true));
				return;
			}
			// The mail is removed locally rather than by fetching the list again.
			_mails.Remove(mail);
			_openMail = null;
			mailContent.SetActive(false);
			RefreshList();
		}, null);
	}

	/// <summary>
	/// 一键删除: every read mail whose awards are taken (or that has none) goes.
	/// </summary>
	void OnClickDeleteRead()
	{
		Dictionary<string, object> sendMessage = new Dictionary<string, object>();
		DataHelper.GetInstance().SendDataAsync(NetDef.MAIN_SOCIAL, NetDef.REQ_SUB_ONETODEL, sendMessage, true, delegate(ushort module, ushort cmd, Dictionary<string, object> dicRst)
		{
			_openMail = null;
			mailContent.SetActive(false);
			// The server decides which mails go, so the whole list is fetched again instead of
			// being pruned here.
			GetEmailList();
		}, null);
	}
}
