/*
 * Shows a tooltip for a tower being built or upgraded whenever GlobalEvent.ShowToolTips fires; it
 * is subscribed only while the panel is enabled. Setting IsShow fades the CanvasGroup in over 0.3
 * s, or cuts it to zero at once. Show fills in the icon, cost and description and moves the panel
 * to the tips point on the side chosen by the mouse's half of the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TDTK;

public class ToolTipsPannel : MonoBehaviour
{
    CanvasGroup canvasGroup;
    bool isShow;
    Text desc;
    Image nameIcon;
    Text consume;

    Tweener fadeTween;
    public bool IsShow
    {
        get
        {
            return isShow;
        }

        set
        {
            SetAlpha(value);
            isShow = value;
        }
    }

    

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;

        desc = UITools.RecursiveSearch(transform, "Desc").GetComponent<Text>();
        consume = UITools.RecursiveSearch(transform, "Value").GetComponent<Text>();
        nameIcon = UITools.RecursiveSearch(transform, "NameIcon").GetComponent<Image>();


    }

    void OnEnable()
    {
        GlobalEvent.ShowToolTips += Show;

    }

    void OnDisable()
    {
        GlobalEvent.ShowToolTips -= Show;
    }

    /// <summary>
    /// index picks the next-level tower for Upgrade. When the tower is null or its cost list is
    /// empty, the panel is still faded in but keeps its old text and position.
    /// </summary>
    void Show(bool isShow, ViewType type, int index)
    {
        IsShow = isShow;

        if (isShow)
        {
            UnitTower tower = null;
            bool isRight = CheckSreen();
            Vector3 pos = Vector3.zero;
            switch (type)
            {
                case ViewType.Build:
                    tower = UIBuildButton.GetInstance().GetCurrentBuildTower();
                    pos = UIBuildButton.GetInstance().GetTipsPoint(isRight);
                    break;
                case ViewType.Upgrade:
                    Debug.LogError(UITowerView.GetInstance().CurrentTower.unitName);
                    tower = UITowerView.GetInstance().CurrentTower;
                    pos = UITowerView.GetInstance().GetTipsPoint(isRight);
                    break;
                default:
                    break;
            }
            if (tower == null)
            {
                return;
            }
            // Drops the first character of the tower icon's sprite name to find the HUD sprite, so
            // a name "AB" looks up "B".
            nameIcon.sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite(tower.iconSprite.name.Substring(1, tower.iconSprite.name.Length - 1));

            if (tower.GetCost(index).Count > 0)
            {
                // Build shows the base-level cost, Upgrade the cost of next tower index. Only the
                // first entry of the cost is shown.
                var cost = (type == ViewType.Build) ? tower.stats[0].cost : tower.GetCost(index);
                consume.text = cost[0].ToString();
                desc.text = (type == ViewType.Build) ? tower.desp : tower.nextLevelTowerList[index].desp;
                transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Hiding kills any running fade-in, so it cannot raise the alpha again after it is set to 0.
    /// </summary>
    void SetAlpha(bool value)
    {
        if (value)
        {
            fadeTween = canvasGroup.DOFade(1, 0.3f).SetEase(Ease.Linear);
        }
        else
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }
            canvasGroup.alpha = 0;
        }
    }

    /// <summary>
    /// True when the mouse is at or right of the screen's middle; for example, x 960 on a 1920-wide
    /// screen counts as right.
    /// </summary>
    bool CheckSreen()
    {
        return Input.mousePosition.x >= Screen.width / 2f;
    }

    public enum ViewType
    {
        Build, Upgrade
    }

}
