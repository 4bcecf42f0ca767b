/*
 * Runs one tutorial overlay panel that either points a looping finger at a target object or shows
 * a text bubble with a sliding character image, and runs a stored callback when the player taps.
 * Show picks the mode from whether the text is empty. In pointer mode it records the target's
 * parent and sibling index so OnClickFinger can put it back. In text mode it attaches OnClickMark
 * only after the slide-in tween ends. Both click handlers run the callback that Show stored, so
 * Show must come first. Tweens use SetUpdate(true), so they still play while Time.timeScale is
 * zero.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameGuide : MonoBehaviour
{
    private Transform guideText;
    private GameObject backGround;
    private Image mark;
    private GameObject finger;
    /// <summary>
    /// Parent and sibling index of the highlighted object, captured by Show and used by
    /// OnClickFinger to return it to the same place and draw order.
    /// </summary>
    private Transform buttonParent;
    private int buttonIndex;
    /// <summary>
    /// Set on every Show call; both click handlers invoke it, so a later Show replaces the pending
    /// callback.
    /// </summary>
    private Action CallBack;
    private GameObject button;
    private GameObject guoBaoImage;
    /// <summary>
    /// Copy of Show's isInBattle, read by OnClickMark to choose between an animated exit and
    /// calling back at once.
    /// </summary>
    private bool isInBattleThis;
    private GameObject jumpOut;

    void Awake()
    {
        // Children are found by name anywhere below the panel; the panel's own Image acts as the
        // dimming mask that fades and, in text mode, receives the tap.
        guideText = UITools.RecursiveSearch(transform, "GuideText");
        backGround = UITools.RecursiveSearch(transform, "Bg").gameObject;
        finger = UITools.RecursiveSearch(transform, "TouchWarning").gameObject;
        guoBaoImage = UITools.RecursiveSearch(transform, "GuoBao").gameObject;
        jumpOut = UITools.RecursiveSearch(transform, "JumpOut").gameObject;
        mark = GetComponent<Image>();
    }

    void Start()
    {
    }

    void JumpOutGuide(GameObject go)
    {
        int index = 990;
        // Normal speed is restored because guide steps can leave the game paused at timeScale 0.
        Time.timeScale = 1;
        // 990 is above the last range CheakFinish checks (65), so on the next check the guide
        // counts as finished whether or not it reaches the configured step count.
        PlayerPrefs.SetInt("GuideIndex", index);
        LocalModel.Instance.guideState = GuideState.Finished;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainTown");
        BaseSingleton<UIManager>.Instance.CloseUI();

    }
    public void Show(string text, bool isInBattle, GameObject button = null, Action call = null, bool isClone = true)
    {
        // GetInt returns 0 for a missing key, so the skip button stays visible only while saved
        // progress is 0.
        if (PlayerPrefs.GetInt("GuideIndex") >= 1)
        {
            jumpOut.SetActive(false);
        }
        this.isInBattleThis = isInBattle;
        CallBack = call;
        // An empty text selects pointer mode, and here button must be non-null because its name
        // and transform are read at once.
        if (text == string.Empty)
        {
            this.button = button;
            // These names are scene objects rather than UI. Their own parent, which may be none,
            // is kept so that restoring the parent on click leaves them where they are.
            if (button.name == "BLCX_LV1(Clone)" || button.name == "LHS_LV1(Clone)")
            {
                buttonParent = button.transform.parent;
                finger.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);

            }
            else if (button.name == "Box_B3 (7)" || button.name == "Box_C1 (3)")
            {
                buttonParent = button.transform.parent;
                finger.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
            }
            else if (button.name == "road_00")
            {
                buttonParent = button.transform.parent;
                finger.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 10);
            }
            else
            {
                buttonParent = button.transform.parent.transform;
            }
            // Sibling index is saved so the object returns to the same draw order, not just the
            // same parent.
            buttonIndex = button.transform.GetSiblingIndex();

            backGround.SetActive(false);
            guideText.gameObject.SetActive(false);
            guoBaoImage.SetActive(false);
            finger.SetActive(true);
            // In battle the mask fades to fully transparent; elsewhere it dims to 0.7 alpha.
            var endFadeNum = isInBattle ? 0.0f : 0.7f;
            mark.DOFade(endFadeNum, 1.0f).SetUpdate(true);
            // Without a clone, the real object is used: it is parented under the finger so it
            // draws above the mask, and its images stop taking raycasts so the tap reaches the
            // finger.
            if (!isClone)
            {
                if (button.name == "ButtonUpgrade1")
                {
                    // The finger is parented to the button only to copy its position, then moved
                    // back under the panel and shifted by fixed world and local offsets; the
                    // button itself stays where it is.
                    finger.transform.SetParent(button.transform);
                    finger.transform.localPosition = Vector3.zero;
                    finger.transform.SetParent(transform);
                    finger.transform.position += new Vector3(805.9f, -50f, 941.1f);
                    finger.transform.localPosition += new Vector3(-50, -50, 0);
                }
                else
                {
                    finger.transform.position = button.transform.position;
                    button.transform.SetParent(finger.transform);
                }
                var images = button.GetComponentsInChildren<Image>();

                for (int i = 0; i < images.Length; i++)
                    images[i].raycastTarget = false;
            }
            else if (button.name == "BLCX_LV1(Clone)" || button.name == "LHS_LV1(Clone)" || button.name == "Box_B3 (7)" || button.name == "Box_C1 (3)" || button.name == "road_00")
            {
                // Scene objects are left in place, and the finger is placed over their world
                // position converted into coordinates of the CanvasWin canvas.
                var uiBottomRootCanvas = BaseSingleton<BattleUIHUD>.Instance.canvasMain.transform.parent.FindChild("CanvasWin").GetComponent<Canvas>();
                var uiPoint = UITools.WorldPosToUIPos(button.transform.position, uiBottomRootCanvas);
                finger.transform.localPosition = uiPoint;
                var uiBottomRoot = transform.parent.parent.FindChild("UICameraWin").GetComponent<Camera>();
                if (button.name == "Box_B3 (7)" || button.name == "Box_C1 (3)" || button.name == "road_00")
                {
                    // For these three targets the finger sits 70 units above the converted point.
                    finger.transform.localPosition = uiPoint + new Vector2(0, 70);
                }

            }
            else
            {
                // Clone path: a copy is made and moved under the panel so it draws above the mask
                // while the original is untouched; in battle the same fixed world offset as
                // ButtonUpgrade1 is added.
                var btn = UnityEngine.Object.Instantiate<GameObject>(button.gameObject, buttonParent, false);
                btn.transform.SetParent(transform);
                btn.transform.position = isInBattle ? (button.transform.position + new Vector3(805.9f, -50f, 941.1f)) : (button.transform.position);
                if (button.name == "Tower" || button.name == "Skill" || button.name == "Mecha")
                {
                    btn.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(102, 117);
                }
                // The finger takes the copy's local position, and the copy's images ignore
                // raycasts so the finger gets the tap.
                finger.transform.localPosition = btn.transform.localPosition;
                var images = btn.GetComponentsInChildren<Image>();
                for (int i = 0; i < images.Length; i++)
                    images[i].raycastTarget = false;
                if (button.name == "MechaDie")
                {
                    // For MechaDie the copy's icon sprite is replaced one physics step later
                    // through SetImage.
                    StartCoroutine(SetImage(btn));
                }
            }

            UIEventListenerForUGUI.Get(finger).onClick = this.OnClickFinger;
            UIEventListenerForUGUI.Get(jumpOut).onClick = this.JumpOutGuide;
            var go = UITools.RecursiveSearch(finger.transform, "Image").gameObject;
            // The finger's inner Image tweens toward (60, -60) and restarts endlessly as a
            // pointing animation.
            go.transform.DOLocalMove(new Vector3(60, -60, 0), 1).SetLoops(-1).SetUpdate(true);
        }
        else
        {
            // Text mode: background, text and character are shown and the finger is hidden.
            backGround.SetActive(true);
            guideText.gameObject.SetActive(true);
            guoBaoImage.SetActive(true);
            guideText.GetComponent<ImageInText>().SaveText(text);
            finger.gameObject.SetActive(false);
            var endFadeNum = isInBattle ? 0.0f : 0.7f;
            mark.DOFade(endFadeNum, 1.0f).SetUpdate(true);
            // The character slides to x = -450 over one second; tap handlers are attached only
            // when the slide completes, so taps during it do nothing.
            guoBaoImage.transform.DOLocalMoveX(-450f, 1.0f).SetUpdate(true).SetEase(Ease.OutCirc).OnComplete(() =>
    {
        UIEventListenerForUGUI.Get(mark.gameObject).onClick = this.OnClickMark;
        UIEventListenerForUGUI.Get(jumpOut).onClick = this.JumpOutGuide;
    });
            // Background images fade in over 0.8 s and texts over 1 s, both after a 0.5 s delay.
            var backGroundImages = backGround.GetComponentsInChildren<Image>();

            for (int i = 0; i < backGroundImages.Length; i++)
                backGroundImages[i].DOFade(1, 0.8f).SetDelay( 0.5f).SetUpdate(true);
            var backGroundTexts = backGround.GetComponentsInChildren<Text>();
            for (int i = 0; i < backGroundTexts.Length; i++)
                backGroundTexts[i].DOFade(1, 1).SetDelay(0.5f).SetUpdate(true);
        }
    }
    IEnumerator SetImage(GameObject go)
    {
        // The sprite is set one physics step after the copy was instantiated.
        yield return new WaitForFixedUpdate();
        UITools.RecursiveSearch(go.transform, "IconImage").GetComponent<Image>().sprite = BaseSingleton<BattleUIHUD>.Instance.GetSprite("TX_PTZB");
    }

    private void OnClickFinger(GameObject go)
    {
        // Multi-touch taps are ignored, leaving the step open.
        if (UnityEngine.Input.touchCount > 1) return;
        // Returns the object to its saved parent and sibling index and re-enables raycasts on its
        // images, then calls back and fades the mask out.
        button.transform.SetParent(buttonParent);
        button.transform.SetSiblingIndex(buttonIndex);
        finger.transform.SetParent(transform);
        var images = button.GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
            images[i].raycastTarget = true;
        if (CallBack != null)
        {
            CallBack();
        }

        mark.DOFade(0, 1.0f).SetUpdate(true);
    }

    private void OnClickMark(GameObject go)
    {
        if (UnityEngine.Input.touchCount > 1) return;
        // In battle the character slides out to x = -900 and the background fades over 0.8 s; the
        // callback is attached to the first background Image's fade, so it runs when that fade
        // ends.
        if (isInBattleThis)
        {
            guoBaoImage.transform.DOLocalMoveX(-900, 0.5f).SetUpdate(true);
            {
                bool isFirst = true;
                var backGroundImages = backGround.GetComponentsInChildren<Image>();
                for (int i = 0; i < backGroundImages.Length; i++)
                {
                    // Only the first image carries the callback so it runs once; with no Image
                    // under the background, no tween carries it and it is not called.
                    if (isFirst)
                    {
                        isFirst = false;
                        backGroundImages[i].DOFade(0, 0.8f).SetDelay(0f).SetUpdate(true).OnComplete(() =>
                                  {
                                      if (CallBack != null)
                                      {
                                          CallBack();
                                      }
                                  }
                            );
                    }
                    else
                        backGroundImages[i].DOFade(0, 0.8f).SetDelay(0f).SetUpdate(true);
                }
                var backGroundTexts = backGround.GetComponentsInChildren<Text>();
                for (int i = 0; i < backGroundTexts.Length; i++)
                    backGroundTexts[i].DOFade(0, 0.8f).SetDelay(0f).SetUpdate(true);
            }
        }
        else
        {
            // Outside battle the callback runs at once, with no exit animation.
            if (CallBack != null)
            {
                CallBack();
            }
        }
        mark.DOFade(0, 1.0f).SetUpdate(true);
    }
}
