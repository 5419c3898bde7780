/*
 * Builds a scrolling credits roll from the entries that Config.LoadAuthors returns and plays it in
 * place of the main menu. Start fills Container once, between two spacer elements. Show must come
 * after Start, because it uses those spacers and then starts Animate. Animate moves the container
 * up each frame until the end is reached or Hide clears runnig, and then swaps the main menu back
 * in. Update reads input only while the credits canvas is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class AuthorsController : MonoBehaviour {
	public GameObject MainMenuContent;
	public Canvas CreditsCanvas;
	public float Speed = 100;
	public GameObject Container;
	public Text Regular;
	public Text Header;
	public Image Logo;
	public GameObject Empty;

	/// <summary>
	/// Leading and trailing spacers. Show sets both to one screen height, so the roll starts below
	/// the view and ends once it has scrolled past.
	/// </summary>
	private GameObject fst;
	private GameObject lst;

	private float screenRealSize;
	private bool runnig;
	private bool buttonPressed;

	void Start()
	{
		Container.DeleteAllChildren ();
		fst = AddEmpty (100);
		List<AuthorsElement> authors = Config.LoadAuthors ();
		foreach (var a in authors) {
			// An entry with no languages is shown for every language. Otherwise its
			// comma-separated list, each part trimmed, must contain the current language: "en, de"
			// matches "de".
			if (!string.IsNullOrEmpty (a.languages)) {
				var langs = a.languages.Split (',');
				bool available = false;
				foreach (var l in langs) {
					if (l.Trim() == LocalizationManager.CurrentLanguage) {
						available = true;
						break;
					}
				}
				if (!available)
					continue;
			}
			// Entries of any other type are skipped.
			switch (a.type) {
			case "logo":
				AddLogo (a.value);
				break;
			case "text":
				AddText (a.value);
				break;
			case "header":
				AddHeader (a.value);
				break;
			case "empty":
				AddEmpty (100);
				break;
			}
		}
		lst = AddEmpty (100);
	}

	public void Show()
	{
		MainMenuContent.SetActive (false);
		Container.GetComponent<RectTransform> ().anchoredPosition = Vector3.zero;		
		CreditsCanvas.gameObject.SetActive (true);
		buttonPressed = false;
		// This is the screen height in canvas units: 2160 pixels at scale factor 2 gives 1080.
		screenRealSize = Camera.main.pixelHeight / CreditsCanvas.scaleFactor;
		fst.GetComponent<LayoutElement> ().minHeight = screenRealSize;
		lst.GetComponent<LayoutElement> ().minHeight = screenRealSize;
		StartCoroutine (Animate ());
	}

	void Hide()
	{
		runnig = false;
	}

	IEnumerator Animate()
	{
		runnig = true;
		var containerTransform = Container.GetComponent<RectTransform> ();
		
		// Waits one frame so the layout has sized the container before its height is read.
		yield return null;
		var size = (int)containerTransform.sizeDelta.y;

		while (runnig) {
			if (!buttonPressed) {
				Container.transform.localPosition += new Vector3 (0,  Speed * Time.deltaTime);
			}
			// Stops once the trailing spacer fills the view. With a 3000-unit container and a
			// 1080-unit screen, that is after 1920 units, about 19 s at Speed 100.
			if (containerTransform.anchoredPosition.y > size - screenRealSize) {
				runnig = false;
			}
			yield return null;
		}
		MainMenuContent.SetActive (true);
		CreditsCanvas.gameObject.SetActive (false);
	}

	GameObject  AddEmpty(int size = 100)
	{
		var inst = Instantiate (Empty);
		inst.transform.SetParent (Container.transform);
		inst.transform.localScale = Vector3.one;
		inst.GetComponent<LayoutElement> ().minHeight = size;
		return inst;
	}

	void AddHeader(string value)
	{
		var h = Instantiate (Header);
		h.text = LocalizationManager.Get (value);
		h.transform.SetParent (Container.transform);
		h.transform.localScale = Vector3.one;
	}

	void AddText(string value)
	{
		var h = Instantiate (Regular);
		h.text = LocalizationManager.Get (value);
		h.transform.SetParent (Container.transform);
		h.transform.localScale = Vector3.one;
	}

	void AddLogo(string logo)
	{
		var h = Instantiate (Logo);
		h.sprite = LogoProvider.Get (logo);
		h.transform.SetParent (Container.transform);
		h.transform.localScale = Vector3.one;
		h.SetNativeSize ();
	}

	void Update()
	{
		if (!CreditsCanvas.gameObject.activeSelf)
			return;
		if (!buttonPressed)
			buttonPressed = Input.GetMouseButton (0);
		if (!Input.anyKey)
			return;
		// On desktop a held mouse button keeps the roll open and any other key closes it; on
		// mobile any input closes it.
		if (!Input.GetMouseButton (0) || InfoWrapper.IsMobile)
			Hide ();
	}
}
