/*
 * Shows a loading screen. It picks one random tip, fills the slider over a random 2 to 4 seconds
 * and then loads the scene named in LocalModel, with the name endless mapped to 1001.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using gamedef;
using System.Collections;

public class LoadController : MonoBehaviour
{
    public Slider slider;
    public Sprite bg;
    private Text tips;

    void Awake()
    {
        tips = UITools.RecursiveSearch(transform, "Tip").GetComponent<Text>();
    }

    IEnumerator Start()
    {
        GetComponent<Image>().sprite = bg;
        var content = I18nConfigHelper.Instance.Get("Tips");
        // The int overload of Random.Range excludes its upper bound, so the index always falls
        // inside the split tip list.
        int index = Random.Range(0, content.Content.Split('/').Length);
        string des = content.Content.Split('/')[index];
        tips.text = string.Format("小提示:{0}",des);

        float timer = 0;
        float time = Random.Range(2f,4f);
        // The progress is time-based only: timer over time goes from 0 toward 1, and it is then
        // set to exactly 1 before the load.
        while(timer < time)
        {
            timer += Time.deltaTime;
            slider.value = timer / time;
            yield return null;
        }
        slider.value = 1;
        Debug.Log("因为合并场景，更改了场景加载,endless>1001");
        string s = LocalModel.Instance.SceneName;
        if (LocalModel.Instance.SceneName == "endless")
        {
            s = "1001";
        }
            SceneManager.LoadScene(s);
    }
}
