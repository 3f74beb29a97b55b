/*
 * Dims and disables the scroll snap's previous and next buttons when there is no page in that
 * direction. Start caches the buttons and their child images and applies the state once. After
 * that, the arrows change only when HandleArrows is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[RequireComponent(typeof(HorizontalScrollSnap))]
public class ScrollArrowHandler : MonoBehaviour {
	private Button prevArrow;
	private Button nextArrow;
	
	private HorizontalScrollSnap scrollView;

	private Image[] prevImgs;
	private Image[] nextImgs;

	void Start () {
		this.scrollView = GetComponent<HorizontalScrollSnap>();
		this.prevArrow = scrollView.PrevButton.GetComponent<Button>();
		this.nextArrow = scrollView.NextButton.GetComponent<Button>(); 
		prevImgs = prevArrow.GetComponentsInChildren<Image>();
		nextImgs = nextArrow.GetComponentsInChildren<Image>();
		HandleArrows();
	}

	public void HandleArrows() {
		int cPage = scrollView._currentPage;

		// prev arrow
		bool hasPrev = cPage > 0;
		Color prevArrowColor = Color.white;
		// An unavailable arrow stays visible on every child image, at 75% alpha.
		prevArrowColor.a = hasPrev ? 1 : 0.75f;
		this.prevArrow.interactable = hasPrev;
		foreach (Image img in prevImgs) {
			img.color = prevArrowColor;
		}

		// next arrow
		bool hasNext = cPage < scrollView.ChildObjects.Length - 1;
		Color nextArrowColor = Color.white;
		nextArrowColor.a = hasNext ? 1 : 0.75f;
		this.nextArrow.interactable = hasNext;
		foreach (Image img in nextImgs) {
			img.color = nextArrowColor;
		}
	}
}
