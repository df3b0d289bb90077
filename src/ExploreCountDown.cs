/*
 * Tracks a recovering explore count. StartCountDown reads the regain interval from config, then an
 * asynchronous server reply supplies the already regained amount and begin and end times. From
 * these it derives the pending regains and the seconds to the next one, and a thread-pool timer
 * ticks each second to spend them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;

public class ExploreCountDown
{
    public int refreshTime;
    private int start_time;
    private int end_time;
    private int gainTime;
    private int time_temp;
    private RoleData roleSystem;
    private bool ischeck;
    private Timer refreshTimer;

    /// <summary>
    /// Each time the seconds run out while regains remain, one regain is spent, the wait resets to
    /// the full interval and ExploreCount drops by one.
    /// </summary>
    private void Check() {
        Debug.LogError("refreshTime = " + refreshTime);
        if (gainTime > 0 && refreshTime <= 0) {
            --gainTime;
            refreshTime = time_temp;
            roleSystem.ExploreCount -= 1;
        }
    }

    public void StartCountDown() {
        roleSystem = RoleData.Own();
        gainTime = 0;

        time_temp = Int32.Parse(ConfigSystem.GetInstance().GetParamByKey("regain_explore").ToString());
        GetAlreadyGainTime();
    }

    private void GetAlreadyGainTime() {
        Dictionary<string, object> rt = new Dictionary<string, object>();
        DataHelper.GetInstance().SendDataAsync((ushort)2, (ushort)212, rt, false, (m, s, result) =>
        {
            roleSystem.ExploreCount = roleSystem.ExploreCount - Int32.Parse(result["regain_out"].ToString());
            if (roleSystem.ExploreCount < 0) {
                roleSystem.ExploreCount = 0;
            }

            start_time = Int32.Parse(result["begin_time"].ToString());
            end_time = Int32.Parse(result["end_time"].ToString());
            GetAlsoGainTime();
        }, null);
    }

    private void GetAlsoGainTime() {
        // Example: a span of 250 with an interval of 100 gives 2 full regains plus a remainder of
        // 50, so refreshTime becomes 50 and gainTime 3. An interval of zero throws.
        gainTime = (end_time - start_time) / time_temp;
        if ((end_time - start_time) % time_temp != 0) {
            refreshTime = (end_time - start_time) % time_temp;
            gainTime++;
        }
        Debug.LogError("gainTime = " + gainTime);

        // The callback first fires at once, then every 1000 ms, on a thread-pool thread.
        refreshTimer = new Timer(new TimerCallback(CheckRefresh), 3, 0, 1000);
    }

    private void CheckRefresh(object obj) {
        Check();
        if (refreshTime > 0) {
            refreshTime--;
        }

    }
}
