/*
 * Payout table that puts each symbol sprite of the current slot into the inspector-assigned item
 * with the same id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PayoutsDialog : DialogBase {

	public List<PayoutsItem> items = new List<PayoutsItem>();

	public override EDialogType GetDialogType() {
		return EDialogType.PayoutsDialog;
	}

	public override void Init(Dictionary<string, object> parameters) {
		foreach(KeyValuePair<int, SymbolInfo> pair in SlotGame.current.symbols) {
			PayoutsItem item = items.Find(s => s.id == pair.Key);
			if(item != null) {
				item.image.sprite2D = pair.Value.normalSprite;
				// Images are sized to 90% of the sprite rect, truncated to int, so a 200 by 150
				// sprite gives 180 by 135. Symbols without a matching item are skipped.
				item.image.width = (int)(pair.Value.normalSprite.rect.width * 0.9f);
				item.image.height = (int)(pair.Value.normalSprite.rect.height * 0.9f);
			}
		}
	}

	public override bool OnBackPress() {
		HideDialog();
		return false;
	}
}

[Serializable]
public class PayoutsItem {
	public int id;
	public UI2DSprite image;
	public UILabel text;
}
