/*
 * Pops up a flag picker: Show instantiates the picker prefab under a parent, raises the depth of
 * all its widgets by addDepth, and creates one flag item per name in the grid. Choosing an item
 * passes that name to the caller's callback and then destroys the whole picker through
 * OnClickBgCollider.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseShiLiFlagCtrl : MonoBehaviour
{
    public UIGrid itemGrid;
    private ShiLiFlagItemCtrl.OnChoosedItem _onChooseItem;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void Show(List<string> flagNames, Transform parent, int addDepth, ShiLiFlagItemCtrl.OnChoosedItem cbChoose)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ChooseShiLiFlagBg")) as GameObject;
        Transform trans = obj.transform;
        trans.parent = parent;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        Common.AddDepthOfChilds(obj, addDepth);

        ChooseShiLiFlagCtrl ctrlIns = obj.GetComponent<ChooseShiLiFlagCtrl>();
        ctrlIns.InitUI(flagNames, addDepth, cbChoose);
    }

    private void InitUI(List<string> names, int addDepth, ShiLiFlagItemCtrl.OnChoosedItem cbChoose)
    {
        _onChooseItem = cbChoose;

        Transform children = itemGrid.transform;
        for (int i = 0; i < names.Count; i++)
        {
            ShiLiFlagItemCtrl.Show(names[i], children, addDepth, delegate (string name)
            {
                // The callback may be null, in which case choosing an item only closes the picker.
                if (_onChooseItem != null)
                {
                    _onChooseItem(name);
                }

                OnClickBgCollider();
            });
            // Asks the grid to lay out its items again after each one is added.
            itemGrid.repositionNow = true;
        }

    }

    private void OnClickBgCollider()
    {
        Destroy(gameObject);
    }
}
