/*
 * Places the exploration dialog under the shared "Panel" object at a depth taken from its view
 * type. It fades a character portrait in once the portrait texture has loaded.
 */
using UnityEngine;
using DataResource;

public class ExploreLevelDialogView : BaseUIView
{
    public UITexture people;

    void Awake()
    {
        base.Awake();
        transform.parent = ObjectManage.GetBaseObject("Panel").transform;
        // z is the negated start value for configViewType, so views with larger start values sit
        // closer to the camera.
        transform.localPosition = new Vector3(0f, 0f, -1 * dicConfigZStart[configViewType]);
        transform.localScale = Vector3.one;
    }

    void Start()
    {
        TextureLoader.BeginLoad(people.gameObject, "Persons/person_4.png", delegate (StTxtResponse rst)
        {
            if (rst.gameObject != null)
            {
                // Alpha is forced to 0 at once, then tweened to 1 over 0.4 seconds.
                TweenAlpha.Begin(rst.gameObject, 0.0f, 0.0f);
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1.0f);
            }
        });
    }

    void Update()
    {

    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
