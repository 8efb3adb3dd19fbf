/// <summary>
/// Two render targets an effect can use: a SpriteRenderer or a UGUI Image.
/// </summary>
public enum _2dxFX_RenderType {
	SpriteRenderer,
	UGUI_Image
}
