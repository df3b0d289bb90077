/*
 * Carries one manage-job row's display values and its current member. ShiLiNZManageItemCtrl
 * changes memberInfo and hasBeenSet together, so hasBeenSet is true only while memberInfo is
 * non-null.
 */
using UnityEngine;

public class ShiliNzManageItemData {
  public string symbolImg;
  public string manageJob;
  public int manageJobGrade;
  public int manageJobType;
  public ShiLiMemBerInfo memberInfo;
  public bool hasBeenSet;

  public ShiliNzManageItemData(
    string symbolImg, string manageJob, int manageJobGrade, int manageJobType,
    ShiLiMemBerInfo memberInfo, bool hasBeenSet
  ) {
    this.symbolImg = symbolImg;
    this.manageJob = manageJob;
    this.manageJobGrade = manageJobGrade;
    this.manageJobType = manageJobType;
    this.memberInfo = memberInfo;
    this.hasBeenSet = hasBeenSet;
  }
}
