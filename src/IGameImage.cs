/*
 * Contract for a sprite image that can load and unload its texture, repair a missing one, and hand
 * out materials per shader type and draw mode. It also exposes sprite sizes and halves, wrap mode,
 * texture scale, a display name and switches for rotation immunity and draw sorting.
 */
using UnityEngine;

public interface IGameImage
{
	int ID { get; }
	Material GetMaterial(FinalShaderType ShaderType, bool IsForImmediateDraw);

	Texture2D GetTexture();

	bool CheckIfNeedsToLoad();

	bool IsImmuneToOverallRotations { get; set; }

	bool IsTextureReady { get; }

	bool ShouldSkipSortingBasedOnShader { get; set; }

	bool ShouldInvertSortingBasedOnDrawOrder { get;set; }

	int SpriteWidth { get; }

	int SpriteHalfWidth { get; }

	int SpriteHeight { get; }

	int SpriteHalfHeight { get; }

	string ImageDisplayName { get; }

	void TryToRepairMissingTexture();

	void UnloadTexture();

	TextureWrapMode WrapMode { get; }

	bool UseTextureScale { get; }

	float TextureScale { get; set; }

}
