// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel); not NGUI: nothing is drawn,
// labels print their text when it changes and panels print when shown or hidden.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1f, 1f, 1f, 1f);
    public int width = 100;
    public int height = 100;
    public int depth;
}

public class UILabel : UIWidget
{
    private string m_Text = "";

    public string text
    {
        get { return m_Text; }
        set
        {
            if (value == m_Text)
            {
                return;
            }
            m_Text = value;
            Console.WriteLine("{0}: {1}", Host.PathOf(gameObject), value);
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
}

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;

    void OnEnable()
    {
        Console.WriteLine("{0} shown", Host.PathOf(gameObject));
    }

    void OnDisable()
    {
        Console.WriteLine("{0} hidden", Host.PathOf(gameObject));
    }
}
