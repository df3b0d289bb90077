/*
 * Turns server mail data into model objects through one shared instance. GetEmailList builds an
 * EmailList for each key of the result dictionary, and GetEmailSuccess wraps one list entry and
 * its detail result in an EmailModel.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void EmailRefresh (List<EmailList> emailList);

public class Emailsystem
{
	
	private static Emailsystem _instance;
	
	private Emailsystem ()
    {
	
    }
 
	void Start ()
    {
	
    }
	
	void Update ()
    {
	
    }
 
	public static Emailsystem GetInstance ()
    {
        if (_instance == null) {
			_instance = new Emailsystem ();
		}
		return _instance;
    }
    /// <summary>
    /// 邮件列表
    /// </summary>
    /// <param name="dicRst"></param>
	
	public List<EmailList> GetEmailList (Dictionary<string,object> dicRst)
    {
		
        List<EmailList> emailList = new List<EmailList> ();
        // Each key is a mail id and its value the mail's field dictionary; the list follows the
        // dictionary's enumeration order, with no sorting.
        foreach (string key in dicRst.Keys) {
				
            Dictionary<string,object> dataDic = new Dictionary<string, object>();
				dataDic = dicRst [key] as Dictionary<string,object>;
            //添加
            EmailList emailLit = new EmailList (key, dataDic);
            emailList.Add (emailLit);
        }
        return emailList;
    }
    /// <summary>
    /// 得到邮件  （查看邮件）
    /// </summary>
    /// <param name="emailList"></param>
    /// <param name="dicRst"></param>
	
	public EmailModel GetEmailSuccess (EmailList emailList, Dictionary<string,object> dicRst)
    {
        EmailModel emailModel = new EmailModel (emailList, dicRst);
        return emailModel;
    }
}
