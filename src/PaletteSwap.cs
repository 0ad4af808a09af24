/*
 * Recolors a sprite by giving its material three palette textures (skin, outfit and hair) and a
 * row index for each. Any index is wrapped into the number of rows in its palette, so out-of-range
 * and negative indexes still choose a valid row.
 */
using UnityEngine;

public class PaletteSwap
{
	private readonly SpriteRenderer mSprite;
	private readonly Texture2D mSkin;
	private readonly Texture2D mOutfit;
	private readonly Texture2D mHair;

	public PaletteSwap(SpriteRenderer sprite, Texture2D skinPalette, Texture2D outfitPalette, Texture2D hairPalette)
	{
		mSprite = sprite;
		mSkin = skinPalette;
		mOutfit = outfitPalette;
		mHair = hairPalette;
	}

	public int NumOutfitPalettes
	{
		// Rows are counted as the texture's height in pixels. A missing texture counts as a single
		// row.
		get { return NumRows(mOutfit); }
	}

	public void UpdatePalette(int skinIndex, int outfitIndex, int hairIndex)
	{
		if (mSprite == null || mSprite.material == null)
		{
			return;
		}
		// Reading SpriteRenderer.material gives this renderer its own material instance, so the
		// change affects only this sprite.
		Material material = mSprite.material;
		material.SetTexture("_SkinPalette", mSkin);
		material.SetTexture("_OutfitPalette", mOutfit);
		material.SetTexture("_HairPalette", mHair);
		material.SetFloat("_SkinRow", Wrap(skinIndex, NumRows(mSkin)));
		material.SetFloat("_OutfitRow", Wrap(outfitIndex, NumRows(mOutfit)));
		material.SetFloat("_HairRow", Wrap(hairIndex, NumRows(mHair)));
	}

	private static int NumRows(Texture2D palette)
	{
		return palette == null ? 1 : Mathf.Max(1, palette.height);
	}

	private static int Wrap(int index, int rows)
	{
		// Negative indexes wrap as well. Example: -1 with 4 rows gives ((-1 % 4) + 4) % 4 = 3,
		// where % alone would give -1.
		return ((index % rows) + rows) % rows;
	}
}
