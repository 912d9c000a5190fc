// Stand-in for NGUI, the game's UI library: labels, panels and buttons as plain state, nothing drawn.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UIPanel : MonoBehaviour
{
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state { get; private set; }

	public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
	private bool colliderEnabled = true;

	/// <summary>The handler that the scene wires to the button; a click runs it.</summary>
	public Action onClick;

	/// <summary>False shows the button Disabled, and it takes no click.</summary>
	public bool isEnabled
	{
		get { return enabled && colliderEnabled; }
		set
		{
			colliderEnabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	void OnClick()
	{
		if (isEnabled && onClick != null)
			onClick();
	}
}
