/*
 * Full-screen, absolutely laid-out container anchored top-left, used as the base for menu layers.
 * Text instances are kept in a separate list so that hiding and relayout reach them along with the
 * sprite children.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayerBase : UIAbstractContainer {
	public delegate void OnClickAction();
	public delegate void OnClickActionWithTag( int tag );

	public List<UITextInstance> textChildren = new List<UITextInstance>();

	public LayerBase()
		: base( UIAbstractContainer.UILayoutType.AbsoluteLayout ) {
		_width = UnityEngine.Screen.width;
		_height = UnityEngine.Screen.height;

		UIAnchorInfo ai = anchorInfo;
		ai.OriginUIyAnchor = UIyAnchor.Top;
		ai.OriginUIxAnchor = UIxAnchor.Left;
		ai.UIyAnchor = UIyAnchor.Top;
		ai.UIxAnchor = UIxAnchor.Left;
	}

	public int tag {
		get;
		set;
	}

	/// <summary>
	/// Text children are hidden or shown before the base container applies the same value to its
	/// own children.
	/// </summary>
	public override bool hidden {
		get {
			return base.hidden;
		}
		set {
			foreach( UITextInstance instance in textChildren ) {
				instance.hidden = value;
			}
			base.hidden = value;
		}
	}

	public virtual void onEnter() {

	}

	public virtual void onExit() {

	}
	
	
	protected override void layoutChildren() {
		foreach( UITextInstance instance in textChildren ) {
			instance.refreshPosition();
		}
		base.layoutChildren();
	}

	/// <summary>
	/// Each text child gets this layer as its parent before its position is refreshed, so the
	/// refresh sees the new parent.
	/// </summary>
	public void addChild( params UITextInstance[] children ) {
		foreach(UITextInstance child in children ) {
			child.parentUIObject = this;
			this.textChildren.Add( child );
			child.refreshPosition();
		}
	}

}
