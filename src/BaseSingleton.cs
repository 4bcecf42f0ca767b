using UnityEngine;

/// <summary>
/// 单例基类
/// 在BaseView中不实用
/// </summary>
/// <typeparam name="T"></typeparam>
public class BaseSingleton<T> : MonoBehaviour where T : Component
{

    #region 字段
    private static T instance;
    /// <summary>
    /// 获取和设置继承者
    /// </summary>
    public static T Instance
    {
        get
        {
            return BaseSingleton<T>.instance;
        }

        set
        {
            BaseSingleton<T>.instance = value;
        }
    }
    #endregion


    #region 方法
    /// <summary>
    /// 实例化后覆盖instance，继承该类的类T也要实现Awake方法，使用覆盖方法 new关键字，但是
    /// 会出现警告。
    /// 最好将逻辑代码放到要继承的类中，再在子类中实现
    /// </summary>
    public void Awake()
    {
        // The object that wakes last becomes Instance. A subclass that defines its own Awake hides
        // this one and must set Instance itself, or it stays null.
        instance = this as T; //记得赋值，要不然得到的就是一个null对像
    }

    #endregion
}
