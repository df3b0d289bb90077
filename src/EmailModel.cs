using System.Collections.Generic;

/// <summary>
/// One opened mail: its entry in the mail list and the server's reply holding its body.
/// </summary>
public class EmailModel
{
    public EmailList List;
    public Dictionary<string, object> Content;

    public EmailModel(EmailList emailList, Dictionary<string, object> dicRst)
    {
        List = emailList;
        Content = dicRst;
    }
}
