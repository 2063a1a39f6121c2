/*
 * One entry in the other-games dialog. Init fills the name and button labels when they are
 * assigned and takes the icon from the cache or a download, and a click opens the entry's URL.
 */
using UnityEngine;

public class OtherGamesDialogItem : MonoBehaviour {

	public UITexture icon;
	public UILabel name;
	public UILabel buttonText;

	OtherGamesInfo info;

	public void Init(OtherGamesInfo info) {
		this.info = info;
		if(name != null) {
			name.text = info.name;
		}

		if(buttonText != null && info.gameType == EOtherGameType.banner_game) {
			buttonText.text = Localization.Get(info.isGame ? "BTN_PROMO_PLAY_NOW" : "BTN_PROMO_GET_NOW");
		}

		if(GameCache.isCached(info.image_url)) {
			SetItemTexture(GameCache.LoadTexture(info.image_url));
		} else {
			// Images not in the cache go to TextureDownloader, which passes the texture to
			// SetItemTexture as its callback.
			TextureDownloader.Load(info.image_url, SetItemTexture, true);
		}
	}

	void SetItemTexture(Texture2D texture) {
		icon.mainTexture = texture;
	}

	public void OnClick() {
		Application.OpenURL(info.url);
	}
}
