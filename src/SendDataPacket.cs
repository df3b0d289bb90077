/// <summary>
/// Describes the one outstanding request: its command pair, JSON body and resend flag, plus a
/// validity flag that DataHelper sets when sending and clears on reply, give-up or reset. The ID
/// counter is static, so it counts validations across all instances.
/// </summary>
public class SendDataPacket
{
	private static int _id=0;
	public int ID
	{
		get
		{
			return _id;
		}
	}
	
	private bool _needResend;
	private bool _isValide;
	private ushort _cmdMain;
	private ushort _cmdSub;
	private string _json=string.Empty;
	
	public bool IsValide
	{
		get
		{
			return _isValide;
		}
	}
	public ushort CmdMain
	{
		get
		{
			return _cmdMain;
		}
	}
	public ushort CmdSub
	{
		get
		{
			return _cmdSub;
		}
	}
	public string Json
	{
		get
		{
			return _json;
		}
	}
	public bool NeedResend
	{
		get
		{
			return _needResend;
		}
		set
		{
			_needResend = value;
		}
	}
	public void ValideSendDataPacket(ushort cmdMain, ushort cmdSub, string json, bool needResend)
	{
		_id++;
		_isValide = true;
		_cmdMain = cmdMain;
		_cmdSub = cmdSub;
		_json = json;
		_needResend = needResend;
	}
	public void InvalideSendDataPacket()
	{
		_isValide = false;
	}
}
