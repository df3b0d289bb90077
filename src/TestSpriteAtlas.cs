using UnityEngine;

[ExecuteInEditMode]
public class TestSpriteAtlas : MonoBehaviour {
	// Use this for initialization
	void Start () {
		UISprite[] ss = this.GetComponentsInChildren<UISprite>(true);
		foreach(UISprite s in ss)
		{
			// The atlas null check comes first so sprites without an atlas are skipped rather than
			// dereferenced.
			if(s.atlas && s.atlas.name=="UIAtlas")
			{
				Debug.LogError(s.gameObject.name);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
