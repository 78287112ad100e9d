/*
 * Drives the animated toolbars of the cleanup screen with DOTween: a main bar of icons, a second
 * bar that hosts one sub-bar at a time, three top buttons and a looping hand-tip hint. Awake
 * resolves the second bar's content container and hides every panel, so ShowUI must run before the
 * main bar appears. ShowSecondBar slides the main bar out and places a given sub-bar inside the
 * second bar. HideSecondBar reverses this and then tells the game view controller the change is
 * done. BlockLayer is shown at the start of each transition and removed when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 清洁环节主面板部分的UI能力
/// </summary>
public class CleanupUIController : MonoBehaviour {

    /// <summary>
    /// 首页工具栏没有的按钮
    /// </summary>
    [Header("Scene")]
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;

    /// <summary>
    /// 首页工具栏
    /// </summary>
    [Header("Custom")]
    public RectTransform firstBar;
    /// <summary>
    /// 样式工具栏
    /// </summary>
    public RectTransform secondBar;
    /// <summary>
    /// Content container under secondBar, resolved in Awake; it holds at most one sub-bar at a
    /// time.
    /// </summary>
    private RectTransform m_SecondContent;

    /// <summary>
    /// 副工具栏
    /// 香料&化妆品
    /// </summary>
    [Header("First")]
    public RectTransform FragranceIcons;
    public RectTransform handTip;
    /// <summary>
    /// Looping hand-tip tween; it is killed before every new show and on hide, so only one loop
    /// runs.
    /// </summary>
    private Sequence m_HandTipQue;

    private void Awake() {
        // This path must exist under secondBar, because ShowSecondBar and ClearSecondBarContent
        // use the result directly.
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;
        firstBar.gameObject.SetActive(false);
        secondBar.gameObject.SetActive(false);
        FragranceIcons.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras() {
        //副工具
        UnlockToolIcons(FragranceIcons);
    }

    private void UnlockToolIcons(Transform icons) {
        if (icons) {
            // The true argument also collects icons on inactive children, so hidden icons are
            // unlocked too.
            var tools = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var tool in tools) {
                tool.Unlock(false);
            }
        }
    }

    public void UnlockLevels() {
        var levels = firstBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var level in levels) {
            // Only items whose iapShopType is Full_Level are unlocked; every other item keeps its
            // state.
            if (level.iapShopType == IapPopUp.IapShopType.Full_Level) {
                level.Unlock();
            }
        }
    }

    #region Cleanup层级工具栏
    /// <summary>
    /// 手势提示隐藏
    /// </summary>
    public void HideHandTip() {
        // Kill(false) stops the loop without jumping to its end, so the hand is hidden where it
        // stopped.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }
    /// <summary>
    /// 手势提示指引
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="endPos"></param>
    /// <param name="during"></param>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during) {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Forcing opaque white makes the first fade to 1 a no-op; on later loops that fade
        // restores the alpha after the fade-out.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1.0f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0.0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // A value of -1 loops forever. Each cycle lasts 0.2 + during + 0.2 + 0.2 seconds, so
        // during = 1 gives a 1.6 s cycle.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    /// <summary>
    /// 出现主工具栏Icons
    /// </summary>
    public IEnumerator ShowUI(float delay = 0.0f) {
        yield return new WaitForSeconds(delay);
        BlockLayer.Show("BlockLayer2");

        firstBar.gameObject.SetActive(true);
        //先把图标移动到栏外
        for (int i = 1; i < firstBar.childCount && i < 7; i++) {
            var child = firstBar.GetChild(i) as RectTransform;
            Vector2 anchoredPos = child.anchoredPosition;
            anchoredPos.x -= 200;
            child.anchoredPosition = anchoredPos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The coroutine waits here until the bar itself has reached x = 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        //逐一弹出
        for (int i = 1; i < firstBar.childCount && i < 7; i++) {
            var child = firstBar.GetChild(i) as RectTransform;
            // The tween is not awaited and icons start 0.1 s apart, so with six icons the last one
            // starts 0.5 s after the first.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            yield return new WaitForSeconds(0.1f);
        }
        // BlockLayer is lifted once the icons are out; the top buttons animate afterwards without
        // it.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The three buttons drop to y = -60 with delays of 0, 0.1 and 0.2 s. The second sound's
        // last argument, 0.2, matches the last delay.
        btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);

    }

    /// <summary>
    /// 隐藏主工具栏
    /// </summary>
    public void HideFirstBar() {
        // Pending tweens on the bar from ShowUI or HideSecondBar are cancelled so that only this
        // exit runs.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// 显示副工具栏
    /// </summary>
    public void ShowSecondBar(RectTransform bar) {
        Debug.Log("ShowSecondBar");
        BlockLayer.Show("BlockLayer2");

        // The previous sub-bar is cleared before the new one is parented, so the content holds
        // only the new bar.
        ClearSecondBarContent();
        //首栏退场
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        // Timeline: the main bar leaves from 0.4 to 0.8 s, the second bar enters from 1.0 to 1.4
        // s, and the sub-bar slides in from 1.4 to 2.15 s.
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });

        secondBar.gameObject.SetActive(true);
        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // The content height is set to the sub-bar's height and the scroll position is reset to
        // the top.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 1f);
        // BlockLayer is removed when the second bar arrives at 1.4 s, while the sub-bar's slide
        // still runs.
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1.0f).SetEase(Ease.OutBack).OnComplete(() => {
            BlockLayer.Remove();
        });

        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }
    /// <summary>
    /// 隐藏副工具栏
    /// </summary>
    public void HideSecondBar() {
        //副工具栏退场
        BlockLayer.Show("BlockLayer2");

        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.4f);
        // The second bar exits to -120, while the main bar hides at -90.
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
            secondBar.gameObject.SetActive(false);
        });

        firstBar.gameObject.SetActive(true);

        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.9f);
        // The main bar re-enters at 0.9 s. Only after it lands, 1.3 s after the call, is
        // BlockLayer removed and the game view notified.
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() => {
            BlockLayer.Remove();
            CleanupPageManager.Instance.gameViewController.OnChangeFragranceDone();
        });
    }
    /// <summary>
    /// 清除副工具栏内容
    /// </summary>
    private void ClearSecondBarContent() {
        // Only child 0 is moved back under this object. It is parked at (2000, 2000) and
        // deactivated, so ShowSecondBar can reuse it later.
        if (m_SecondContent.childCount > 0) {
            var child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector2(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Buttons
    public void ShowProgressPopup(Transform btn) {
        BasePopUp.Show<CheckListPopup>("MakeupChecklistPopup", btn);
    }

    #endregion
}
