/*
 * Resolves a child GameObject under a parent by path and then acts on what it finds: it can show
 * or hide it, read or write UILabel text, change a UISprite, reparent an object, remove a UIPanel,
 * or start position, scale and rotation tweens. GetChild is the shared first step for every
 * path-taking helper, so a missing child makes the helper act on the parent instead. Helpers that
 * need a component log an error and return when the resolved object lacks it.
 */
using System;


using UnityEngine;


//这个类是用来改变GameObject对象显示隐藏等各种操作的
public class Controller : MonoBehaviour {

	//获取孩子节点
	public static GameObject GetChild(GameObject goParent, string path){
		// A null or empty path returns the parent itself. A path containing "/" uses the quick
		// multi-level lookup, and a bare name uses the single-name lookup. If the lookup fails,
		// the error is logged and the parent is returned, so a bad path like "btn/label" under
		// panel makes the caller act on panel rather than get null.
		GameObject target = goParent;
		if( !string.IsNullOrEmpty(path) ){
			GameObject childTarget = null;
			if( path.Contains("/") ){
				childTarget = ObjectManage.GetChildObjectQuick(goParent, path);
			}else{
				childTarget = ObjectManage.GetChildObject(goParent, path);
			}

			if( childTarget != null ){
				target = childTarget;
			}else{
				Debug.LogError("Can not find child GameObject --> [" + goParent.name + "/" + path + "]");
			}
		}
		return target;
	}

    //设置GameObject对象的显示隐藏
    public static void SetActive(GameObject goParent, string path, bool isActive){
		
		
		GameObject target = GetChild(goParent, path);
		
		if(target.name == "cardList"){
			Debug.LogError("if (target.name == \"cardList\") {");
		}
		
		target.SetActive(isActive);
	}

	//设置字节点上的文本
	protected string GetText(GameObject goParent, string path){
		GameObject target = GetChild (goParent, path);
		
		// GetText returns string.Empty when there is no UILabel, so an empty result can mean
		// either a missing label or an empty one.
		UILabel lbl = target.GetComponent<UILabel> ();
		if( lbl == null ){
			Debug.LogError("Can not Get Component");
			return string.Empty;
		}	
		return lbl.text;
	}
	protected void SetText(GameObject goParent, string path, string text){
		GameObject target = GetChild (goParent, path);
		
		UILabel lbl = target.GetComponent<UILabel> ();
		if( lbl == null ){
			Debug.LogError("Can not Get Component");
			return;
		}	
		lbl.text = text;
	}
	
	protected void SetText(GameObject goParent, string path, int text){
		GameObject target = GetChild (goParent, path);
		
		UILabel lbl = target.GetComponent<UILabel> ();
		if( lbl == null ){
			Debug.LogError("Can not Get Component");
			return;
		}	
		// Same as the string overload, but the number is written in its ToString form, so 42
		// becomes "42".
		lbl.text = text.ToString();
	}
	
	public void SetSprite(GameObject goParent, string path, string imgName){
		GameObject target = GetChild (goParent, path);
		
		UISprite sprite = target.GetComponent<UISprite>();
		if(sprite == null){
			Debug.LogError("Can not Get Component [ UISprite ]");
			return;
		}
		
		sprite.spriteName = imgName;
	}
	
	/// <summary>
	/// Unlike the path overload, this one takes the object directly, returns silently on a null
	/// target, and calls MakePixelPerfect after the sprite name changes.
	/// </summary>
	public void SetSprite(GameObject target, string imgName){
		if (target == null)
			return;
		
		UISprite sprite = target.GetComponent<UISprite>();
		if(sprite == null){
			Debug.LogError("Can not Get Component [ UISprite ]");
			return;
		}
		
		sprite.spriteName = imgName;
		sprite.MakePixelPerfect();
	}
	
	public void SetSpriteColor(GameObject goParent, string path, Color color){
		GameObject target = GetChild (goParent, path);
		
		UISprite sprite = target.GetComponent<UISprite>();
		if(sprite == null){
			Debug.LogError("Can not Get Component [ UISprite ]");
			return;
		}
		
		sprite.color = color;
	}
	
	
	//添加一个子节点到父节点下
	public static void AddChild(GameObject parent, string path,  GameObject child){
		GameObject goParent = GetChild (parent, path);
		
		// The child is reparented under the resolved node, then its local scale is reset to one
		// and its local position to zero, so it sits at the parent's origin. Its rotation is left
		// as it was.
		Transform t = child.transform;
		t.parent = goParent.transform;
		t.localScale = Vector3.one;
		t.localPosition = Vector3.zero;
	}
	
	//删除UIPanel
	protected void RemoveUIPanel(GameObject target){
		UIPanel panel = target.GetComponent<UIPanel>();
		if(panel != null){
			// Unity's Object.Destroy takes effect at the end of the frame, so the panel is still
			// attached for the rest of the current frame.
			UnityEngine.Object.Destroy(panel);
		}
	}
	
	//移动到某个位置
	public static void MoveTo(GameObject obj, Vector3 from, Vector3 to, float duration){
		// Reuses the object's TweenPosition or adds one, so repeated calls reconfigure a single
		// component instead of stacking tweens. ScaleTo and RotateTo follow the same pattern.
		// Reset is called only after from, to and duration are all assigned.
		TweenPosition position = obj.GetComponent<TweenPosition>();
		if(position == null){
			position = obj.AddComponent<TweenPosition>();
		}
		position.enabled = true;
		position.from = from;
		position.to = to;
		position.duration = duration;
		
		position.Reset();
		
	}
	
	public static void ScaleTo(GameObject obj, Vector3 from, Vector3 to, float duration){
		TweenScale scale = obj.GetComponent<TweenScale>();
		if(scale == null){
			scale = obj.AddComponent<TweenScale>();
		}
		scale.enabled = true;
		scale.from = from;
		scale.to = to;
		scale.duration = duration;
		
		scale.Reset();
	}
	
	public static void RotateTo(GameObject obj, Vector3 from, Vector3 to, float duration){
		TweenRotation rotation = obj.GetComponent<TweenRotation>();
		if(rotation == null){
			rotation = obj.AddComponent<TweenRotation>();
		}
		rotation.enabled = true;
		rotation.from = from;
		rotation.to = to;
		rotation.duration = duration;
		rotation.Reset();
	}
	
}
