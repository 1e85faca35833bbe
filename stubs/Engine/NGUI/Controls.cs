// Stand-in for NGUI's controls (UIButtonColor, UIButton, UIInput, UIPopupList, UIToggle, UIScrollView,
// UIDragScrollView, UICamera); not NGUI: they hold the values the scripts set and read, no input of their own.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    protected State m_State = State.Normal;

    public State state
    {
        get { return m_State; }
        set { SetState(value, false); }
    }

    public virtual void SetState(State state, bool instant)
    {
        m_State = state;
    }
}

// The button's sprite (a UISprite on the same object) shows the sprite name of the current state.
public class UIButton : UIButtonColor
{
    private string m_NormalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    public string normalSprite
    {
        get { return m_NormalSprite; }
        set
        {
            m_NormalSprite = value;
            if (m_State == State.Normal)
            {
                ShowSprite(value);
            }
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        ShowSprite(state == State.Disabled ? disabledSprite : state == State.Pressed ? pressedSprite : state == State.Hover ? hoverSprite : m_NormalSprite);
    }

    private void ShowSprite(string name)
    {
        UISprite sp = GetComponent<UISprite>();
        if (sp != null && !string.IsNullOrEmpty(name))
        {
            sp.spriteName = name;
        }
    }
}

// onChange: callbacks run when value changes (the scene adds e.g. RegisterUI.OnPhoneNumChanged).
public class UIInput : MonoBehaviour
{
    public List<Action> onChange = new List<Action>();
    private string m_Value = "";

    public string value
    {
        get { return m_Value; }
        set
        {
            if (value == m_Value)
            {
                return;
            }
            m_Value = value;
            foreach (Action a in onChange.ToArray())
            {
                a();
            }
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string value;

    // Index of value in items; -1 for the placeholder text the screens set.
    public int SelectedIndex
    {
        get { return items.IndexOf(value); }
    }
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UICamera : MonoBehaviour
{
    public LayerMask eventReceiverMask = -1;
}
