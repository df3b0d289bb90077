/*
 * Plain data holders for card animations: one marks a card to insert and its target, one a card to
 * remove with a destroy flag, one a move's target, vector, elapsed time and card lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddCardAnimCtrlInfo {
    public bool isUpdate;
    public GameObject insertCard;
    public GameObject tagCard;
    public bool shouldMoveSlideBar = false;
}

public class RemoveCardAnimCtrlInfo {
    public bool isUpdate;
    public GameObject tagCard;
    public bool destroy;
}

public class MoveAnimStateInfo {
    public bool isDragAnimationBegin;
    public Vector3 targetLocalPos;
    public Vector3 moveVector;
    public float timeMoved;
    public List<GameObject> cardsToAutoResetParent = new List<GameObject>();
    public List<GameObject> cardsToAutoMove = new List<GameObject>();
}
