using System;
using System.Collections;

 /**
 * 用来保持本地的临时数据。只需使用Hashtable作为容器，增加字符串作为Dictionary的Key的功能。
 * 
 * 获取参数的使用说明：
 * SessionData session = new SessionData();
 * session["name"] = "jack";
 * session["age"] = 32;
 * session["sex"] = "male";
 * session["occupation"] = "Mobile Game Developer";
 * 
 * string name = (string)session["name"];//取参数值
 * if(session.Exist("age"))//判断参数是否存在
 * {
 *     int age = (int)session["age"];
 * }
 */
public class SessionData
{
	//容器
	private Hashtable ht = new Hashtable();
	
	/// <summary>
	/// Reading a missing key returns null. Use Exist to tell a missing key from a stored null.
	/// </summary>
	public object this[String key]
	{
		get 
		{			
			return this.ht[key];
		}
		set
		{
			this.ht[key] = value;			
		}
	}
	
	public void Clear(){ ht.Clear(); }
	
	public bool Exist(String key)
	{ 
		return ht.ContainsKey(key);
	}

	public int Count{ get{	return ht.Count; } }
	
	public ICollection Keys{ get{ return ht.Keys; } }
	
	public ICollection Values{ get{ return ht.Values; } }
	
	/// <summary>
	/// Returns the live container, so changes made through it also change this session.
	/// </summary>
	public Hashtable GetHashTable(){ return ht; }
}
