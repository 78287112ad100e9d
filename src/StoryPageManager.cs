/*
 * Drives a four-page narrated story screen. Once loading is removed, ShowPage1 to ShowPage4 run as
 * a chain of coroutines. Each page starts its voice timeline, hides the skip button, loads its
 * texture from streaming assets into its material, reveals its Spine animation and destroys the
 * previous page. After fixed waits, it starts the next page. m_Step records the furthest page
 * reached, so a page coroutine started again does nothing. The last page, or the skip button,
 * calls Loading.Create with MapPage, and OnDisable restores the material textures cached in Init.
 */
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class StoryPageManager : GamePageManager
{
	[Space]
	
	public Transform gameView;
	public Text txtInfo;
	public RawImage txtTop;
	public GameObject melody;
	public GameObject bubble;
	public GameObject pearl;
	public SkeletonAnimation page1;
	public SkeletonAnimation page2;
	public SkeletonAnimation page3;
	public SkeletonAnimation page4;
	public Material page1Mat1;
	public Material page1Mat2;
	public Material page2Mat;
	public Material page3Mat;
	public Material page4Mat;
	public Image btnSkip;
	
	[Space]
	public TextAsset[] storyCsv;
	

	public BottomText bottomText;
	
	
	#region ResourceTexture
	
	private Texture m_page1Tex1;
	private Texture m_page1Tex2;
	private Texture m_page2Tex;
	private Texture m_page3Tex;
	private Texture m_page4Tex;
	/// <summary>
	/// Holds only the texture most recently downloaded for pages 2 to 4. Each page destroys the
	/// previous one before replacing it, and OnDestroy destroys the last one.
	/// </summary>
	private Texture m_currTex;
	
	#endregion
	
	#region Global variable
	private int m_Step = 1;
	public int debugStep = 1;
	#endregion
	
	#region Override
	
	
	/// <summary>
	/// Caches the starting textures so that OnDisable can put them back after downloaded ones are
	/// swapped in. The skip button starts at zero scale.
	/// </summary>
	protected override void Init()
	{
		//svae resource texture
		m_page1Tex1 = page1Mat1.mainTexture;
		m_page1Tex2 = page1Mat2.mainTexture;
		m_page2Tex = page2Mat.mainTexture;
		m_page3Tex = page3Mat.mainTexture;
		m_page4Tex = page4Mat.mainTexture;
		btnSkip.transform.localScale = Vector3.zero;
	}
	
	protected override void PreLoadComplete()
	{
		base.PreLoadComplete();

		//replace texture
		page1Mat1.mainTexture = loadedTexture2D["StoryPage/page1_1.png"];
		page1Mat2.mainTexture = loadedTexture2D["StoryPage/page1_2.png"];
	}
	
	protected override void OnLoadingRemoved()
	{
		this.StartCoroutine(ShowPage1());
	}
	
	private IEnumerator ShowPage1()
	{
		m_Step = 1;
		StartPageVoice(m_Step);
		
		ShowSkip();

		page1.transform.localScale = Vector3.one;
		page1.AnimationName = "animation";
		
		// Page 1 runs 46 s in total: the melody object appears after 25 s, and page 2 starts 21 s
		// later.
		yield return new WaitForSeconds(6f);
		yield return new WaitForSeconds(19f);
		melody.SetActive (true);
		yield return new WaitForSeconds(10f);
		yield return new WaitForSeconds(11f);
		StartCoroutine(ShowPage2());
	}
	
	private void ShowSkip ()
	{
		btnSkip.gameObject.SetActive(true);
		btnSkip.DOKill ();
		// Taps are ignored until the 0.5 s pop-in tween finishes and turns raycastTarget back on.
		btnSkip.raycastTarget = false;
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.transform.DOScale(1f,0.5f).SetEase(Ease.OutBack).OnComplete (()=>{
			btnSkip.raycastTarget = true;
		});
	}
	
	private void HideSkipAndText ()
	{
		btnSkip.DOKill ();
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.gameObject.SetActive(false);
		txtTop.gameObject.SetActive(false);
	}
	
	private IEnumerator ShowPage2()
	{
		if (m_Step < 2) {
			m_Step = 2;
			StartPageVoice(m_Step);
			HideSkipAndText();
			
			var www = new WWW (ResManager.streamingAssetPath + "StoryPage/page2.png");
			yield return www;
			
			// Textures created at runtime are not freed by garbage collection, so the previous one
			// is destroyed explicitly.
			if (m_currTex) {
				DestroyImmediate(m_currTex);
			}
			m_currTex = www.textureNonReadable;
			page2Mat.mainTexture = m_currTex;
			www.Dispose ();
			page2.transform.localScale = Vector3.one;
			page2.AnimationName = "animation";
			if (page1) {
				DestroyImmediate (page1.gameObject);
			}
			// Page 2 lasts 19.5 s after its texture arrives, and page 3 below lasts 11.5 s.
			yield return new WaitForSeconds(0.5f);
			ShowSkip ();
			yield return new WaitForSeconds(3f);
			yield return new WaitForSeconds(16f);
			
			StartCoroutine (ShowPage3 ());
		}
	}
	
	private IEnumerator ShowPage3()
	{
		if (m_Step < 3) {
			m_Step = 3;
			StartPageVoice(m_Step);
			HideSkipAndText();
			
			var www = new WWW (ResManager.streamingAssetPath + "StoryPage/page3.png");
			yield return www;
			
			if (m_currTex) {
				DestroyImmediate(m_currTex);
			}
			m_currTex = www.textureNonReadable;
			page3Mat.mainTexture = m_currTex;
			www.Dispose ();
			page3.transform.localScale = Vector3.one;
			page3.AnimationName = "animation";
			if (page2) {
				DestroyImmediate (page2.gameObject);
			}
			yield return new WaitForSeconds(0.5f);
			ShowSkip ();
			yield return new WaitForSeconds(1f);
			yield return new WaitForSeconds(10f);
			
			StartCoroutine (ShowPage4 ());
		}
	}
	
	private IEnumerator ShowPage4()
	{
		if (m_Step < 4) {
			m_Step = 4;
			StartPageVoice(m_Step);
			HideSkipAndText();
			
			var www = new WWW (ResManager.streamingAssetPath + "StoryPage/page4.png");
			yield return www;
			
			if (m_currTex) {
				DestroyImmediate(m_currTex);
			}
			m_currTex = www.textureNonReadable;
			page4Mat.mainTexture = m_currTex;
			www.Dispose ();
			page4.transform.localScale = Vector3.one;
			page4.AnimationName = "animation";
			if (page3) {
				DestroyImmediate (page3.gameObject);
			}
			yield return new WaitForSeconds(0.5f);
			ShowSkip ();
			// The pearl appears 28.5 s after the texture arrives, and the map page is requested 12
			// s later.
			yield return new WaitForSeconds(28f);
			
			pearl.SetActive (true);
			yield return new WaitForSeconds(12f);
			Loading.Create("MapPage", 0.5f);
		}
	}

	public void OnClickSkip ()
	{
		// Disabling the button first keeps repeat taps during the 0.6 s delay from queuing more
		// calls. Invoke finds Skip by name, so renaming that method breaks this.
		btnSkip.raycastTarget = false;
		Invoke ("Skip",0.6f);
	}

	private void Skip ()
	{
		// Stops the page coroutine chain so that no later page starts.
		StopAllCoroutines ();

		Destroy (AudioHelper.Instance.gameObject);
		Loading.Create("MapPage",0f);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_currTex) {
			DestroyImmediate(m_currTex);
		}
	}

	void OnDisable ()
	{
		// Each texture is restored only if both the cached texture and the material are still set.
		if (m_page1Tex1 && page1Mat1) {
			page1Mat1.mainTexture = m_page1Tex1;
		}
		if (m_page1Tex2 && page1Mat2) {
			page1Mat2.mainTexture = m_page1Tex2;
		}
		if (m_page2Tex && page2Mat) {
			page2Mat.mainTexture = m_page2Tex;
		}
		if (m_page3Tex && page3Mat) {
			page3Mat.mainTexture = m_page3Tex;
		}
		if (m_page4Tex && page4Mat) {
			page4Mat.mainTexture = m_page4Tex;
		}
	}
	
	#endregion
	
	private void StartPageVoice (int page)
	{
		Messenger.DispatchEvent("EVENT_HIDE_TIMELINE_TEXT");
		
		// Pages are numbered from 1, so page 1 plays storyCsv[0], and storyCsv needs four entries.
		SoundTimeLinePlayer.Instance.PlayTimeLine(storyCsv[page-1]);
	}
	

	
	
	/// <summary>
	/// Downloads an image from streaming assets, sets clamp wrapping and names the texture by its
	/// url. The RawImage's old texture is destroyed whether or not the download succeeds. On error
	/// the callback receives null.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, RawImage sr, System.Action<Texture2D> callBack = null)
	{
		var www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if (www.isDone) {
			if (sr && sr.texture) {
				DestroyImmediate (sr.texture,false);
			}
			if (www.error == null || www.error.Length == 0) {
				var texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				sr.texture = texture;
				texture.name = url;
				if (callBack != null) {
					callBack (texture);
				}
			} else {
				if (callBack != null) {
					callBack (null);
				}
			}
		}
		www.Dispose ();
	}
}
