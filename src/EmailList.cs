/*
 * Parses one mail entry from a server dictionary keyed by mail id and works out how many days it
 * has left. The 0/1 flags are stored as ints and exposed as bools. Getinstance hands out one
 * shared instance with every field left at its default.
 */
using System;
using System.Collections.Generic;

public class EmailList
{
		
		private int _id;
		
		private int _time;
		
		private int _number_of_days;
		
		private int _look_over;
		
		private int _isget;
		
		private string _title;
		
		private int _isReward;
		
		private EmailSourceType _emailSourceType;
		
		private static EmailList _instance;
		
		private EmailList ()
    {
	
    }
	
		public EmailSourceType GetEmailSourceType {
				get{ return _emailSourceType;}
		}
		
		/// <summary>
		/// These flags read true only for exactly 1.
		/// </summary>
		public bool IsReward {
				get{ return _isReward == 1 ? true : false;}
		}
		
		public int ID {
				get{ return _id;}
		}
		
		public int Number_Of_Days {
				get{ return _number_of_days;}
		}
		
		public bool Look_over {
				get{ return _look_over == 1 ? true : false;}
				set {
						if (value)
								_look_over = 1;
						else
								_look_over = 0;
				}
		}
		
		public bool Isget {
				get{ return _isget == 1 ? true : false;}
				set {
						if (value)
								_isget = 1;
						else
								_isget = 0;
				}
		}
		
		public string Title {
				get{ return _title;}
		}
		
		public int Time {
				get{ return _time;}
		}

		public EmailList (string key, Dictionary<string,object> dicRst)
	    {
        _id = int.Parse (key);
				
				
        _time = int.Parse (dicRst ["time"].ToString ());
				
				
        _look_over = int.Parse (dicRst ["look_over"].ToString ());
				
				
        _isget = int.Parse (dicRst ["isget"].ToString ());
				
        _title = dicRst ["title"].ToString ();
				
				
        _isReward = int.Parse (dicRst ["isReward"].ToString ());
				
				// type is optional; without it the source type stays at the enum's default.
				if(dicRst.ContainsKey("type")){
						_emailSourceType = (EmailSourceType)(int.Parse(dicRst["type"].ToString()));
				}
				
				
        NumberOfDays ();
				
	
	    }
		
		public static EmailList Getinstance ()
    {
        if (_instance == null) {
			_instance = new EmailList ();
		}
		return _instance;
    }
		
		private void NumberOfDays ()
    {
        //邮件已存在的时间
        int serverTime = TimeSystem.GetInstance ().ServerTime - _time;
        // Example: with email_number_of_days 7 and a mail 2.25 days old, (604800 - 194400) / 86400
        // = 4.75 rounds to 5; once the time is used up the result is held at 1.
        int day = int.Parse (ConfigSystem.GetInstance ().GetParamByKey ("email_number_of_days"));
        int i = day * 24 * 60 * 60;
        double a = (i - serverTime) / (float)(1 * 24 * 60 * 60);
        int dayNum = (int)System.Math.Round (a, 0);
        if (dayNum < 1) {
            dayNum = 1;
        }
        _number_of_days = dayNum;
    }
}
