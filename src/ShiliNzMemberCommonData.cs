/*
 * Bundles selfManageJobGrade and isManagerFull, both set once by the constructor.
 */
using UnityEngine;

public class ShiliNzMemberCommonData {
  public int selfManageJobGrade;
  public bool isManagerFull;

  public ShiliNzMemberCommonData(int selfManageJobGrade, bool isManagerFull) {
    this.selfManageJobGrade = selfManageJobGrade;
    this.isManagerFull = isManagerFull;
  }

}
