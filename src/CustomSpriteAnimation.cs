/*
 * Cycles a UISprite through sprites named SpriteName followed by a frame number from 1 to
 * MaxFrame, advancing one frame every FrameInterval seconds.
 */
using UnityEngine;

/// <summary>
/// 根据动画帧动态修改UISprite的SpriteName属性
/// </summary>
public class CustomSpriteAnimation : MonoBehaviour
{
    public UISprite Sprite;

    public string SpriteName = string.Empty;
    [Tooltip("测试出来的经验值，wait for（0.25秒)")]
    public float FrameInterval = 0.25f;
    public int MaxFrame;

    private float m_fTotalTime = 0F;
    /// <summary>
    /// Starts at 1, but the first tick shows frame 2. With MaxFrame 3 the sequence is 2, 3, 1, 2.
    /// </summary>
    private int m_nFrame = 1;

	public CustomSpriteAnimation()
	{

	}

    void Update()
    {
        m_fTotalTime += Time.deltaTime;
        if (m_fTotalTime >= FrameInterval)
        {
            // Reset to zero rather than reduced by the interval, so time left over past
            // FrameInterval is dropped.
            m_fTotalTime = 0;
            if (++m_nFrame > MaxFrame)
            {
                m_nFrame = 1;
            }
            Sprite.spriteName = string.Format("{0}{1}", SpriteName, m_nFrame);
        }
    }
}
