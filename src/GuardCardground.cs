/*
 * Sends a guard count for the given type to the server and, when the reply's result is 0, stores
 * it on the local player's role data.
 */
using UnityEngine;
using System.Collections.Generic;

//八卦风凰图守卫本
public class GuardCardground {
	
	public static void SetCuardCardGround(GuardType type, int num)
	{
        Dictionary<string, object> dataList = new Dictionary<string, object>();
        // The enum's number is sent, so leitai goes as 1 and arena as 3.
        dataList.Add("type", (int)type);
        dataList.Add("num", num);
        DataHelper.GetInstance().SendDataAsync((ushort)3, (ushort)321,
            dataList, false, (ushort m, ushort n, Dictionary<string, object> rst) => { //成功
            int result = int.Parse(rst["result"].ToString());
            // Any other result leaves the local value unchanged.
            if (result == 0)
            {
                if (type == GuardType.leitai)
                {
                    RoleData.Own().leitaiNum = num;
                }
                else if (type == GuardType.arena)
                {
                    RoleData.Own().arenaGuardNum = num;
                }
            }
        });
    }
    
    public enum GuardType
    {
        leitai = 1,
        arena = 3,
    }
}
