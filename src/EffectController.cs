/*
 * Plays a prefab effect inside a panel. Start falls back to the first grandchild when no panel is
 * assigned. Play clears that panel and instantiates EffectPrefab under it at zero position and
 * unit scale. It then applies speed to the effect's default Animation clip and starts the clip if
 * asked.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {

    public GameObject EffectPrefab;

    public GameObject panel;

    public float speed = 1.0f;

	public EffectController() {
	}

	void Start () {
        if (panel == null)
            panel = transform.GetChild(0).GetChild(0).gameObject;
	}

	void Update () {
	
	}

    public void Play(bool isPlay = false)
    {
        // The panel is emptied first, so only the newly created effect remains under it.
        Common.ClearAllOldContents(panel.transform, false, new string[] { });

        GameObject effect = Instantiate(EffectPrefab) as GameObject;
        if (effect == null)
            return;

        Transform trans = effect.transform;
        trans.parent = panel.transform;
        trans.localPosition = new Vector3(0f, 0f, 0f);
        trans.localScale = new Vector3(1f, 1f, 1f);

		if(effect.GetComponent<Animation>() !=null && effect.GetComponent<Animation>().clip != null)
		{
			string clipName = effect.GetComponent<Animation>().clip.name;
			if(clipName !=null && clipName != string.Empty)
			{
				// The speed applies to the default clip's state, e.g. speed 2 plays it twice as
				// fast.
				effect.GetComponent<Animation>()[clipName].speed = speed;
			}
			// Clips set to play automatically start on their own. A manual Play is issued only for
			// the others, and only when isPlay is true.
			if(!effect.GetComponent<Animation>().playAutomatically && isPlay)
			{
				effect.GetComponent<Animation>().Play();
			}
		}
    }

    public void SetEffectLocalPos(Vector3 localPos,Transform parent)
    {
        // The effect is reparented first, so localPos is measured in the new parent's space.
        transform.parent = parent;
        transform.localPosition = localPos;
    }
}
