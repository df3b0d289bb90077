/// <summary>
/// Numbers each SDK source by platform block: Raw is 1, iOS entries run 100 to 106, Android entries
/// 200 to 214, and WP8_Official is 400.
/// </summary>
public enum SdkSource
{
	//调试
	Raw = 1,
	//iOS
	iOS_Official = 100,  //官方服
	iOS_25PP = 101,
	iOS_UC = 102,
	iOS_91 = 103,//91
	iOS_Tongbu = 104,	//同步推
	iOS_Feiliu = 105,
	iOS_App111=106,
	//Android
	Android_Official = 200,
	Android_UC = 201,
	Android_360 = 202,
	Android_Oppo = 203,
	Android_91 = 204,
	Android_Downjoy = 205,
	Android_Mi = 206,
	Android_Anzhi = 207,
	Android_Wandoujia = 208,
	Android_Baidu = 209,
	Android_Kingsoft = 210,
	Android_A8 = 211,
	Android_Lenovo = 212,
	Android_niux = 213,
	Android_qq=214,
	//Windows Phone8
	WP8_Official = 400,
}
