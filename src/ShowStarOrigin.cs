/*
 * Lists the three star conditions for the current level and difficulty and darkens the star of
 * each one not yet earned; the close button re-enables the parent MechaDeployView's eff object and
 * hides this panel.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using gamedef;
using UnityEngine.UI;

public class ShowStarOrigin : MonoBehaviour {
    private Transform grid;

    private GameObject close;

    void Awake()
    {
        grid = UITools.RecursiveSearch(transform, "Desc");
        close = UITools.RecursiveSearch(transform, "Close").gameObject;
    }

    void Start()
    {
        Show();
        UIEventListenerForUGUI.Get(close).onClick = (p) =>
        {
            transform.parent.GetComponent<MechaDeployView>().eff.SetActive(true);
            gameObject.SetActive(false);
        };
    }

    private void Show()
    {
        List<VictorySettlementDefine> list = ConfigLoader.Config.VictorySettlement.Property;
        SaveDataManager.LevelData data = BaseSingleton<SaveDataManager>.Instance.GetLevelData(LocalModel.Instance.LevelID, LocalModel.Instance.DifficultyModeType);
        // Row i shows VictorySettlement entry i + 3 and reads the saved star flag data.data[i],
        // where 0 turns its star black; the config needs at least six entries and the level data
        // at least three.
        for (int i = 0; i < 3; i++)
        {
            int starValue = data.data[i];

            Transform item = UITools.GetChildInstantiate(i, grid);
            UITools.AddChild(item.gameObject, grid);
            Text text = UITools.RecursiveSearch(item, "Text").GetComponent<Text>();
            text.text = list[i + 3].Type;
            if (starValue == 0)
            {
                Image star = UITools.RecursiveSearch(item, "Star").GetComponent<Image>();
                star.color = Color.black;
            }
        }
    }
}
