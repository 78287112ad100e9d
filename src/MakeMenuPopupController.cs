using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu popup: the brush paints the menu, a pattern icon sets its pattern and the stickers under
/// menuContainer's "Stickers" are dragged into place. Close hands the menu to the table, once,
/// if anything was painted, chosen or placed.
/// </summary>
public class MakeMenuPopupController : BasePopUp
{
	public RenderTexturePainter menuPaint;
	public SpriteRenderer pattern;
	public Transform menuContainer;
	public UGUIDrag brush;
	public RectTransform patternIcons;

	private bool m_Changed;
	private Vector3[] m_StickerHomes;

	protected override IEnumerator Start()
	{
		checkViewLoaded = MakeFoodPageManager.Instance.gameViewController;
		m_StickerHomes = ChildPositions(menuContainer.Find("Stickers"));
		return base.Start();
	}

	protected override void OnUnlockContents()
	{
		UnlockToolIcons(patternIcons);
	}

	protected override void OnStart()
	{
		base.OnStart();
		// As the dish brush: the painter draws where the brush's trigger point is, in screen space.
		brush.OnDragAction += (arg1, arg2) =>
		{
			menuPaint.Drawing(Camera.main.WorldToScreenPoint(brush.triggerPos.position));
			m_Changed = true;
		};
		brush.OnEndDragAction += (arg1, arg2) =>
		{
			menuPaint.EndDraw();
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
		if (m_Changed || !ChildPositions(menuContainer.Find("Stickers")).SequenceEqual(m_StickerHomes))
		{
			MakeFoodPageManager.Instance.gameViewController.RefreshMenuDisplay(this);
		}
		Close();
	}
}
