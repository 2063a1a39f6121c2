/*
 * Shows other games either as one randomly chosen entry or as a list paged by buttons. Init picks
 * the mode by which parameter key is present. InitList fills the list and computes the largest
 * scroll offset, and the page buttons spring the panel in steps of 880, clamped between 0 and that
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherGamesDialog : DialogBase {

	[Space(10)]
	public GameObject DialogSingle;
	public OtherGamesDialogItem singleItem;

	[Space(10)]
	public GameObject DialogList;
	public UIScrollView scroll;
	public OtherGamesDialogItem blankItem;

	int contentWidth;
	int maxOffset;

	public override EDialogType GetDialogType() {
		return EDialogType.OtherGameDialog;
	}

	public override void Init(Dictionary<string, object> parameters) {
		if(parameters.ContainsKey("singlelist")) {
			DialogSingle.SetActive(true);
			DialogList.SetActive(false);
			InitSingle((List<OtherGamesInfo>)parameters["singlelist"]);
		} else {
			DialogSingle.SetActive(false);
			DialogList.SetActive(true);
			InitList((List<OtherGamesInfo>)parameters["gameslist"]);
		}  
	}

	void InitSingle(List<OtherGamesInfo> info) {
		// Random.Range with int bounds excludes the upper bound, so any index can be picked; the
		// list needs at least one entry.
		int randomSlot = Random.Range(0, info.Count);
		
		singleItem.Init(info[randomSlot]);
	}

	void InitList(List<OtherGamesInfo> infoList) {
		foreach(OtherGamesInfo info in infoList) {
			// Each game clones the template item under the same parent. The template is hidden
			// afterwards so only the clones show.
			OtherGamesDialogItem newItem = Instantiate(blankItem);
			newItem.transform.SetParent(blankItem.transform.parent);
			newItem.transform.localScale = Vector3.one;

			newItem.Init(info);
		}

		blankItem.gameObject.SetActive(false);

		// Half the item count, rounded up, times 190; 11 or 12 games give 6 * 190 = 1140 and
		// maxOffset 1140 - 880 = 260. A negative maxOffset means the content needs no paging.
		contentWidth = Mathf.CeilToInt(infoList.Count/2f) * 190;
		maxOffset = contentWidth - 880; 
	}

	public void OnPrevListClick() {
		float currentX = scroll.panel.clipOffset.x;
		if(currentX < 0 || maxOffset < 0) return;

		// For example, with maxOffset 260 at offset 260, 260 - 880 clamps to 0.
		float targetX = Mathf.Clamp(currentX - 880, 0, maxOffset);

		BeginSpring(targetX);
	}

	public void OnNextListClick() {
		float currentX = scroll.panel.clipOffset.x;
		if(currentX > maxOffset || maxOffset < 0) return;

		// From offset 0 with maxOffset 260, 0 + 880 clamps to 260, so the last page stops at the
		// end of the content.
		float targetX = Mathf.Clamp(currentX + 880, 0, maxOffset);
		
		BeginSpring(targetX);
	}

	void RecalcOffsetTest() {
		var allItems = scroll.GetComponentsInChildren<OtherGamesDialogItem>();
		contentWidth = Mathf.CeilToInt(allItems.Length/2f) * 190;
		maxOffset = contentWidth - 880; 
	}

	void BeginSpring(float targetX) {
		SpringPanel panel = scroll.GetComponent<SpringPanel>();
		// The spring target is the negated offset, so an offset of 260 moves the panel to x -260.
		panel.target = new Vector3(-targetX, 0);
		panel.enabled=true;
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}
}
