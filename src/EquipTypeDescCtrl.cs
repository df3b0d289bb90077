/*
 * Opens a dialog that describes an equipment type: an icon item placed at addDepth+10, the type's
 * name and its description.
 */
using UnityEngine;

public class EquipTypeDescCtrl : MonoBehaviour
{
    public Transform itemAnchor;
    public UILabel name;
    public UILabel desc;

    private CommonDialogFrameCtrl _frameCtrl;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void Show(EquipTypeInfo data, int addDepth)
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Equipment/EquipTypeDesc", 1f, addDepth);
        EquipTypeDescCtrl ctrl = frameCtrl.GetComponentInChildren<EquipTypeDescCtrl>();
		// Keeps the frame so OnCloseFrame can close the whole dialog through it.
		ctrl._frameCtrl = frameCtrl;
        ctrl.InitUI(data, addDepth);
    }

    private void InitUI(EquipTypeInfo data, int addDepth)
    {
        ChooseEquipTypeItemCtrl.Show(itemAnchor, addDepth+10, Vector3.zero, 1, data);
        name.text = data.name;
        desc.text = data.desc;
    }

private void OnCloseFrame()
	{
	_frameCtrl.OnClickClose();
	}
}
