/*
 * Animates two guide objects to hint at a gesture. setActive shows both and sets the guide type,
 * then Update offsets them each frame from the positions Start recorded. A shared step counter
 * wraps to loop each motion.
 */
using UnityEngine;

public class TransformGuid : MonoBehaviour
{
    public GuidType guidType;

    public GameObject lbGuid;
    public GameObject rtGuid;


    public GameObject guidLayer;

    /// <summary>
    /// Shared by all guide types and never reset by setActive, so switching type continues from the
    /// current count.
    /// </summary>
    private int step; 

    private bool active;

    private Vector3 lbOriPos = Vector3.zero;
    private Vector3 rtOriPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        rtGuid.SetActive(false);
        lbGuid.SetActive(false);

        lbOriPos = lbGuid.transform.position;
        rtOriPos = rtGuid.transform.position;

    }

    /**
    处理操作引导的显示与隐藏
    @param [pActive] 表示是否处于活动状态中
    @param [type] 表示引导是什么类型
    */
    public void setActive(bool pActive, GuidType type = GuidType.kNone)
    {
        lbGuid.SetActive(pActive);
        rtGuid.SetActive(pActive);
        active = pActive;
        guidType = type;
    }

    /**
    获取是否处于可用状态
    @return [返回布尔值] 表示是否处于可用状态
    */
    public bool getActive()
    {
        return active;
    }

    /**
    处理不同类型引导的样式
    */
    void Update()
    {
        if (!active)
            return;
        switch(guidType)
        {
            case GuidType.kNone:
                break;
            case GuidType.kMove:
                rtGuid.SetActive(false);
                lbGuid.SetActive(true);
                step += 2;
                // Step runs 0, 2, … 198 and then wraps, so the guide rises up to 1.98 units and
                // snaps back.
                step %= 200;
                lbGuid.transform.position = lbOriPos + new Vector3(0, step/100.0f, 0);                
                break;
            case GuidType.kScale:
                rtGuid.SetActive(true);
                lbGuid.SetActive(true);
                step += 2;
                // Wraps at 100, so the guides move diagonally apart by up to 0.98 units on each
                // axis.
                step %= 100;
                lbGuid.transform.position = lbOriPos - new Vector3(step / 100.0f, step / 100.0f, 0);                
                rtGuid.transform.position = rtOriPos + new Vector3(step / 100.0f,  step / 100.0f, 0);
                break;
            case GuidType.kRotate:
                rtGuid.SetActive(true);
                lbGuid.SetActive(true);
                step++;
                // Advances by one and wraps at 50, so the horizontal spread peaks at 0.49 units.
                step %= 50;
                lbGuid.transform.position = lbOriPos - new Vector3(step / 100.0f, 0, 0);
                rtGuid.transform.position = rtOriPos + new Vector3(step / 100.0f, 0, 0);
                break;
        }
    }
}
