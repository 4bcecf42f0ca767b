// Replaces the TDTK toolkit's UI: taps on the battlefield (a tile opens the build buttons, a tower its
// view), building and upgrading from them, the HUD, and the blur, indicator and damage-text hooks. The
// drawing is the scene's: show, hide, blur and indicators keep no picture here.
using UnityEngine;
using UnityEngine.UI;

namespace TDTK
{
    public static class UI
    {
        // The host taps the UI through EventSystem.Click, never through Input, so no Input tap is on the UI.
        public static bool IsCursorOnUI() { return false; }
    }

    public class UIMainControl : MonoBehaviour
    {
        public static UIMainControl Instance;

        public MonoBehaviour uiBlurEffect;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) OnCursorDown(Input.mousePosition, false);
        }

        // ignoreUI: a tap the guide makes through its own overlay.
        public void OnCursorDown(Vector3 cursorPos, bool ignoreUI)
        {
            if (!ignoreUI && UI.IsCursorOnUI()) return;
            UIBuildButton.Hide();
            UITowerView.Hide();
            BuildInfo info = BuildManager.CheckBuildPoint(cursorPos, -1);
            if (info.status == _TileStatus.Available)
            {
                UIBuildButton.GetInstance().buildInfo = info;
                return;
            }
            RaycastHit hit;
            UnitTower tower = Physics.Raycast(Camera.main.ScreenPointToRay(cursorPos), out hit) ? hit.collider.GetComponent<UnitTower>() : null;
            if (tower != null) UITowerView.Show(tower);
        }
    }

    // The tower buttons are named by the towers' prefab IDs.
    public class UIBuildButton : MonoBehaviour
    {
        static UIBuildButton instance;

        internal BuildInfo buildInfo;
        GameObject touchButton;

        void Awake()
        {
            instance = this;
        }

        public static UIBuildButton GetInstance() { return instance; }

        // Touch mode: the first tap picks a tower and shows its tooltip, a second tap builds it on the tile.
        public void OnTowerButton(GameObject button)
        {
            if (touchButton != button)
            {
                touchButton = button;
                GlobalEvent.DispatchShowToolTips(true, ToolTipsPannel.ViewType.Build);
                return;
            }
            BuildManager.BuildTowerA(int.Parse(button.name), buildInfo);
            _Hide();
        }

        public UnitTower GetCurrentBuildTower()
        {
            return touchButton == null ? null : BuildManager.GetTower(int.Parse(touchButton.name));
        }

        public Vector3 GetTipsPoint(bool isRight) { return touchButton.transform.position; }

        public void ClearTouchModeButton()
        {
            if (touchButton != null) GlobalEvent.DispatchShowToolTips(false, ToolTipsPannel.ViewType.Build);
            touchButton = null;
        }

        public void _Hide()
        {
            ClearTouchModeButton();
            buildInfo = null;
        }

        public static void Hide() { instance._Hide(); }

        public void HideAll() { _Hide(); }
    }

    public class UITowerView : MonoBehaviour
    {
        static UITowerView instance;

        public UnitTower CurrentTower;

        void Awake()
        {
            instance = this;
        }

        public static UITowerView GetInstance() { return instance; }

        internal static void Show(UnitTower tower)
        {
            instance.CurrentTower = tower;
            GlobalEvent.DispatchShowToolTips(true, ToolTipsPannel.ViewType.Upgrade);
        }

        public static void Hide() { instance._Hide(); }

        public void _Hide()
        {
            if (CurrentTower != null) GlobalEvent.DispatchShowToolTips(false, ToolTipsPannel.ViewType.Upgrade);
            CurrentTower = null;
        }

        public Vector3 GetTipsPoint(bool isRight) { return transform.position; }

        // Upgrades the shown tower to its first next tower, paying its cost.
        public void OnUpgradeButton1()
        {
            UnitTower tower = CurrentTower;
            if (tower.nextLevelTowerList.Count == 0 || !ResourceManager.SpendResource(tower.GetCost(0))) return;
            _Hide();
            tower.UpgradeToNextTower1(tower.nextLevelTowerList[0].prefabID);
        }
    }

    public class UIHUD : MonoBehaviour
    {
        static UIHUD instance;

        public Slider playerSlider;
        public Transform power;

        void Awake()
        {
            instance = this;
        }

        public static UIHUD GetInstance() { return instance; }

        // Opens the toolkit's pause menu, which the project does not hold.
        public void OnMenuButton() { }
    }

    public class IndicatorControl : MonoBehaviour
    {
        public static IndicatorControl instance;

        void Awake()
        {
            instance = this;
        }

        public static void ClearIndicatorCursor() { }
        public static void ClearBuildTileIndicator() { }
        public static void ClearRangeIndicator() { }
    }

    // The blur is an image effect of the UI camera; nothing is drawn here.
    public static class CameraControl
    {
        public static void SetBlur(MonoBehaviour blur, float size, float iterations, float downsample) { }
        public static void FadeBlur(MonoBehaviour blur, float from, float to) { }
        public static void ResetBlur(MonoBehaviour blur) { }
        public static void TurnBlurOn() { }
    }

    // Floating damage text: drawn by the toolkit's overlay, which a battle here does not show.
    public class TextOverlay
    {
        public TextOverlay(Vector3 pos, string msg, Color color, float scale) { }
    }
}
