/*
 * Pairs an enemy id with the faction details a system match returns.
 */
#region Usings

using System;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

public class TaoFaShiLiData
{
    public int EnemyId;
    public ShiLiData ShiLiDetailData;
}
