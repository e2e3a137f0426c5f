/*
 * Picks the button texture that matches the Giftiz binding's current button state, so a caller can
 * draw the button as invisible, plain, badged or warning.
 */
using UnityEngine;

public class GiftizTextures : MonoBehaviour {
	public Texture2D m_textureInvisible;
	public Texture2D m_textureNaked;
	public Texture2D m_textureBadge;
	public Texture2D m_textureWarning;

	public Texture2D GetGiftizButtonTexture() {
		switch (GiftizBinding.giftizButtonState) {
		case GiftizBinding.GiftizButtonState.BUTTON_STATE_INVISIBLE	: return m_textureInvisible;
		case GiftizBinding.GiftizButtonState.BUTTON_STATE_NAKED		: return m_textureNaked;
		case GiftizBinding.GiftizButtonState.BUTTON_STATE_BADGE		: return m_textureBadge;
		case GiftizBinding.GiftizButtonState.BUTTON_STATE_ATTENTION	: return m_textureWarning;
		// Any other state gives no texture.
		default: return null;
		}
	}
}
