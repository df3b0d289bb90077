/*
 * Holds one player's values for a ShiLi as public fields. The twelve-argument constructor fills
 * them all at once; the empty constructor leaves them to be set one by one afterwards.
 */
using UnityEngine;

public class PersonalShiLiInfo {
  public int gongXian = 0;
  public int gongXun = 0;
  public string job = string.Empty;
  public string manageJob = string.Empty;
  public int jobGrade = 0;
  public int manageJobGrade = 0;
  public int manageJobId = 0;
  public int people = 0;
  public int gongxianToNext = 0;
  public int nowShenJiangLingExp = 0;
  public int shenJiangLingExpToNext = 0;
  /// <summary>
  /// The full constructor does not take hasJobAward, so it stays false unless it is assigned
  /// afterwards.
  /// </summary>
  public bool hasJobAward = false;
  public string jobLogo = string.Empty;

  public PersonalShiLiInfo(
    int gongXian, int gongXun, string job, string manageJob,
    int jobGrade, int manageJobGrade, int manageJobId, int people,
    int gongxianToNext, int nowShenJiangLingExp, int shenJiangLingExpToNext, string jobLogo
    ) {
    this.gongXian = gongXian;
    this.gongXun = gongXun;
    this.job = job;
    this.manageJob = manageJob;
    this.jobGrade = jobGrade;
    this.manageJobGrade = manageJobGrade;
    this.manageJobId = manageJobId;
    this.people = people;
    this.gongxianToNext = gongxianToNext;
    this.nowShenJiangLingExp = nowShenJiangLingExp;
    this.shenJiangLingExpToNext = shenJiangLingExpToNext;
    this.jobLogo = jobLogo;
  }

  /// <summary>
  /// Leaves every field at its declared default: zeros, false, and empty strings rather than null.
  /// </summary>
  public PersonalShiLiInfo() {

  }

}
