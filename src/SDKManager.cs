using UnityEngine;
using System;
using UnityEngine.Events;

#if UNITY_ANDROID
/// <summary>
/// SDK管理
/// </summary>
public class SDKManager : BaseSingleton<SDKManager>
{
    /***
     * Android端脚本里调用unity端的方法，不能有返回值只能是void
     * 
     * CallToAndroid("FuncName",params object[] args)  
     * 调用Android端方法（有返回值）   
     * （1）CallToAndroid<bool>("FuncName",true);  
     * 
     * 
     * CallToAndroid("FuncName"params object[] args)  
     * 调用Android端方法（无返回值）   
     * （1）CallToAndroid("FuncName",true);
     * 
     */


    #region 字段
    /// <summary>
    /// 点击屏幕跳转类型
    /// </summary>
    public enum PayButtonTypeEnum
    {
        None,
        Buy,
        Reward,
        Select,
        RewardPay,
    }
    /// <summary>
    /// 电信类型
    /// </summary>
    public enum OperatorTypeEnum
    {
        None,
        CM,
        CU,
        CT,
    }
    /// <summary>
    /// 礼包过大时，改变字体大小
    /// </summary>
    public enum TextSizeEume
    {
        None,
        Normal,
        Small,
    }
    public enum PayResultEnum
    {
        Faild = 0,
        Success = 1,
        Cancel = 2
    }
    private PayButtonTypeEnum payButtonType;

    public PayButtonTypeEnum PayButtonType { get { return payButtonType; } }

    /// <summary>
    /// 图片透明度
    /// </summary>
    private int imageAlpha = 100;
    public int ImageAlpha { get { return imageAlpha; } }

    private TextSizeEume textSize;
    /// <summary>
    /// 礼包名称字体大小
    /// </summary>
    public TextSizeEume TextSize { get { return textSize; } }

    private bool isButtonBigRange;
    /// <summary>
    /// 翻倍礼包按钮是否超出点击范围
    /// </summary>
    public bool IsButtonBigRange { get { return isButtonBigRange; } }

    private bool isOutShowPackage;

    public bool IsOutShowPackage { get { return isOutShowPackage; } }
    private int giftId;
    public int GiftId { get { return giftId; } }

    private string aboutContent;
    public string AboutContent { get { return aboutContent; } }

    private bool isShowMoreGames;
    /// <summary>
    /// 是否显示精品游戏
    /// </summary>
    public bool IsShowMoreGames { get { return isShowMoreGames; } }

    private bool isSetQuitGames;
    /// <summary>
    /// 是否有返回弹出精品游戏
    /// </summary>
    public bool IsSetQuitGames { get { return isSetQuitGames; } }

    private OperatorTypeEnum operatorType;
    /// <summary>
    /// 运营商
    /// </summary>
    public OperatorTypeEnum OperatorType
    { get { return operatorType; } }

    private int Package01;
    public int getAuditPackage01 { get { return Package01; } }
    private int Package02;
    public int getAuditPackage02 { get { return Package02; } }
    private int PackageA1;
    public int getAuditPackageA1 { get { return PackageA1; } }
    private int PackageA2;
    public int getAuditPackageA2 { get { return PackageA2; } }
    private int PackageA3;
    public int getAuditPackageA3 { get { return PackageA3; } }
    private int PackageB1;
    public int getAuditPackageB1 { get { return PackageB1; } }
    private int PackageB2;
    public int getAuditPackageB2 { get { return PackageB2; } }
    private int PackageC1;
    public int getAuditPackageC1 { get { return PackageC1; } }
    private int PackageC2;
    public int getAuditPackageC2 { get { return PackageC2; } }
    private int PackageD1;
    public int getAuditPackageD1 { get { return PackageD1; } }
    private int PackageD2;
    public int getAuditPackageD2 { get { return PackageD2; } }
    private int PackageE1;
    public int getAuditPackageE1 { get { return PackageE1; } }
    private int PackageE2;
    public int getAuditPackageE2 { get { return PackageE2; } }
    private int PackageF1;
    public int getAuditPackageF1 { get { return PackageF1; } }
    private int PackageF2;
    public int getAuditPackageF2 { get { return PackageF2; } }
    private int PackageG1;
    public int getAuditPackageG1 { get { return PackageG1; } }
    private int PackageG2;
    public int getAuditPackageG2 { get { return PackageG2; } }
    private int PackageH0;
    public int getAuditPackageH0 { get { return PackageH0; } }
    private int PackageH1;
    public int getAuditPackageH1 { get { return PackageH1; } }
    private int PackageH2;
    public int getAuditPackageH2 { get { return PackageH2; } }
    private int PackageN0;
    public int getAuditPackageN0 { get { return PackageN0; } }
    private int PackageN1;
    public int getAuditPackageN1 { get { return PackageN1; } }


    private string orderPackageLevel;

    public string OrderPackageLevel { get { return orderPackageLevel; } }

    /// <summary>
    /// 支付结果回调
    /// </summary>
    private Action<PayResultEnum> PayFinishEvent;

    #endregion

    #region 方法
    private void setOrderPackageLevel(string value)
    {
        orderPackageLevel = value;
    }
    void SetButtonType(string value)
    {
        payButtonType = (PayButtonTypeEnum)int.Parse(value);
    }

    void setPriceOpacity(string val)
    {
        imageAlpha = int.Parse(val);
    }

    void setPriceTextType(string value)
    {
        textSize = (TextSizeEume)int.Parse(value);
    }

    void SetGiftBtnBig(string isBig)
    {
        isButtonBigRange = bool.Parse(isBig);
    }
    /// <summary>
    /// 打开任意两个弹窗中的一个
    /// </summary>
    /// <param name="msg"></param>
    void setQuitPackage(string msg)
    {
        string[] strArr = msg.Split('/');
        isOutShowPackage = bool.Parse(strArr[0]);
        giftId = int.Parse(strArr[1]);
    }

    /// <summary>
    /// 是否退出弹窗
    /// </summary>
    /// <param name="val"></param>
    void setKey(string val)
    {
        isOutShowPackage = bool.Parse(val);
    }

    void setAboutString(string str)
    {
        aboutContent = str;
    }

    /// <summary>
    /// 是否显示精品游戏
    /// </summary>
    /// <param name="isShowMoreGames"></param>
    void setShowMoreGames(string isShowMoreGames)
    {
        this.isShowMoreGames = bool.Parse(isShowMoreGames);
    }

    /// <summary>
    /// 是否有返回弹出精品游戏
    /// </summary>
    /// <param name="isSetQuitGames"></param>
    void setQuitGames(string isSetQuitGames)
    {
        this.isSetQuitGames = bool.Parse(isSetQuitGames);
    }

    /// <summary>
    /// 运营商
    /// </summary>
    /// <param name="Operators"></param>
    void setOperators(string Operators)
    {
        operatorType = (OperatorTypeEnum)int.Parse(Operators);
    }

    /// <summary>
    /// 订单状态返回结果
    /// </summary>
    void orderSuccess()
    {
        PayFinishEvent(PayResultEnum.Success);
    }
    void orderFaild()
    {
        PayFinishEvent(PayResultEnum.Faild);
    }
    void orderCancel()
    {
        PayFinishEvent(PayResultEnum.Cancel);
    }
    public void OnPayFinish(string result)
    {
        switch (result)
        {
            case "0":
                orderFaild();
                break;
            case "1":
                orderSuccess();
                break;
            case "2":
                orderCancel();
                break;
        }
    }


    void setAuditPackage01(string value)
    {
        Package01 = int.Parse(value);
    }
    void setAuditPackage02(string value)
    {
        Package02 = int.Parse(value);
    }
    void setAuditPackageA1(string value)
    {
        PackageA1 = int.Parse(value);
    }
    void setAuditPackageA2(string value)
    {
        PackageA2 = int.Parse(value);
    }
    void setAuditPackageA3(string value)
    {
        PackageA3 = int.Parse(value);
    }
    void setAuditPackageB1(string value)
    {
        PackageB1 = int.Parse(value);
    }
    void setAuditPackageB2(string value)
    {
        PackageB2 = int.Parse(value);
    }
    void setAuditPackageC1(string value)
    {
        PackageC1 = int.Parse(value);
    }
    void setAuditPackageC2(string value)
    {
        PackageC2 = int.Parse(value);
    }
    void setAuditPackageD1(string value)
    {
        PackageD1 = int.Parse(value);
    }
    void setAuditPackageD2(string value)
    {
        PackageD2 = int.Parse(value);
    }
    void setAuditPackageE1(string value)
    {
        PackageE1 = int.Parse(value);
    }
    void setAuditPackageE2(string value)
    {
        PackageE2 = int.Parse(value);
    }
    void setAuditPackageF1(string value)
    {
        PackageF1 = int.Parse(value);
    }
    void setAuditPackageF2(string value)
    {
        PackageF2 = int.Parse(value);
    }
    void setAuditPackageG1(string value)
    {
        PackageG1 = int.Parse(value);
    }
    void setAuditPackageG2(string value)
    {
        PackageG2 = int.Parse(value);
    }

    void setAuditPackageH1(string value)
    {
        PackageH1 = int.Parse(value);
    }
    void setAuditPackageH2(string value)
    {
        PackageH2 = int.Parse(value);
    }
    void setAuditPackageH0(string value)
    {
        PackageH0 = int.Parse(value);
    }
    void setAuditPackageN1(string value)
    {
        PackageN0 = int.Parse(value);
    }
    void setAuditPackageN2(string value)
    {
        PackageN1 = int.Parse(value);
    }

    /// <summary>
    /// 购买支付
    /// </summary>
    /// <param name="index"></param>
    /// <param name="call"></param>
    public void Pay(int index, Action<PayResultEnum> call)
    {
        PayFinishEvent = call;
        CallToAndroid("Pay", index);
    }

    /// <summary>
    /// 更多游戏
    /// </summary>
    public void MoreGames()
    {
        CallToAndroid("MoreGames");
    }


    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitGames()
    {
        CallToAndroid("QuitGames");

    }


    private T CallToAndroid<T>(string functionName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))  //很容易忽断此句
        {
            T result = jo.Call<T>(functionName, args);
            return result;
        }
    }

    /// <summary>
    /// 调用android端 执行方法
    /// </summary>
    /// <param name="functionName">方法名</param>
    /// <param name="args">参数列表</param>
    private void CallToAndroid(string functionName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))  //很容易忽断此句
        {
            jo.Call(functionName, args);
        }
    }
    #endregion

    #region debug
    /// <summary>
    /// 是否显示信息
    /// </summary>
    public bool isShowDebug;
    public Rect windowRect;//窗口范围在 x=12 y=10 width=854 height = 480;
    public int windowID;
    void Start()
    {
        windowRect = new Rect(new Vector2(12, 10), new Vector2(854, 480));//窗口范围在 x=12 y=10 width=854 height = 480
    }
    #endregion
}
#endif
