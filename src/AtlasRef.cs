/*
 * Publishes the most recently awakened instance as a static reference and, through a static flag,
 * runs GlobalInit only on the first Awake.
 */
using UnityEngine;

public class AtlasRef : MonoBehaviour
{
    public GameObject Page5_DragItem_Prefab;
    public GameObject CreditDetail_DragItem_Prefab;
    public GameObject MyOrderDetail_DragItem_Prefab;

    private static bool m_bGlobalInit = false;
    void Awake()
    {
        Instance = this;

        if (!m_bGlobalInit)
        {
            m_bGlobalInit = true;
            GlobalInit();
        }
    }

    static public AtlasRef Instance = null;

    /// <summary>
    /// 全局初始化UI相关参数
    /// </summary>
    void GlobalInit()
    {
    }

}
