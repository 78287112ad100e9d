using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bandage popup: the brush paints the bandage, a pattern icon sets its pattern and the stickers
/// under stickerContainer are dragged into place. Close hands the bandage to the game view, once,
/// if anything was painted, chosen or placed.
/// </summary>
public class BandagePopupController : BasePopUp
{
	public RenderTexturePainter bandagePaint;
	public SpriteRenderer pattern;
	public Transform stickerContainer;
	public UGUIDrag brush;
	public RectTransform patternIcons;

	private bool m_Changed;
	private Vector3[] m_StickerHomes;

	protected override IEnumerator Start()
	{
		checkViewLoaded = CurePageManager.Instance.gameViewController;
		m_StickerHomes = ChildPositions(stickerContainer);
		return base.Start();
	}

	protected override void OnUnlockContents()
	{
		UnlockToolIcons(patternIcons);
	}

	protected override void OnStart()
	{
		base.OnStart();
		brush.OnDragAction += (arg1, arg2) =>
		{
			bandagePaint.Drawing(Camera.main.WorldToScreenPoint(brush.triggerPos.position));
			m_Changed = true;
		};
		brush.OnEndDragAction += (arg1, arg2) =>
		{
			bandagePaint.EndDraw();
		};
	}

	// Expects the pattern button's second child to hold the icon Image.
	public void ChangePattern(GameObject go)
	{
		pattern.sprite = go.transform.GetChild(1).GetComponent<Image>().sprite;
		m_Changed = true;
	}

	public void OnClickClose()
	{
		if (m_Changed || !ChildPositions(stickerContainer).SequenceEqual(m_StickerHomes))
		{
			CurePageManager.Instance.gameViewController.RefreshBandageDisplay(this);
		}
		Close();
	}
}
