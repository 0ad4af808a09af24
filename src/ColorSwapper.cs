/*
 * Recolours a sprite or UI image through a 256-by-1 lookup texture bound to its material as
 * _SwapTex. The red byte of each base-palette colour picks a pixel of that texture, and
 * ChangePalette fills those pixels from one block of the alternate-palette texture. The texture is
 * built in the constructor before the palettes are read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorSwapper
{
  /// <summary>
  /// Lookup texture; pixel x holds the colour set for the base colour whose red channel is x/255.
  /// </summary>
  private Texture2D mColorSwapTex;
  private int mNumPalettes;
  private int mColorsInPalette;
  private Color[] mSpriteColors;
  /// <summary>
  /// Alternate palettes stacked end to end, each as long as the base palette.
  /// </summary>
  private Color[] mSpriteColorsAlt;
  private SpriteRenderer mSpriteRenderer;
  private Image mUiImage;

  public ColorSwapper(Image image, Texture2D basePaletteLoc, Texture2D paletteAlts)
  {
    mUiImage = image;
    InitColorSwapTex();
    mSpriteColors = basePaletteLoc.GetPixels();
    mSpriteColorsAlt = paletteAlts.GetPixels();
    // Integer division: a 4-colour base with 12 alternate pixels gives 3 palettes.
    mNumPalettes = mSpriteColorsAlt.Length / mSpriteColors.Length;
    mColorsInPalette = mSpriteColors.Length;
  }

  public ColorSwapper(SpriteRenderer sprite, Texture2D basePaletteLoc, Texture2D paletteAlts)
  {
    mSpriteRenderer = sprite;
    InitColorSwapTex();
    mSpriteColors = basePaletteLoc.GetPixels();
    mSpriteColorsAlt = paletteAlts.GetPixels();
    mNumPalettes = mSpriteColorsAlt.Length / mSpriteColors.Length;
    mColorsInPalette = mSpriteColors.Length;
  }

  ~ColorSwapper()
  {
  }

  public int NumPalettes => mNumPalettes;

  public void ChangePalette(int skin)
  {
    if(skin >= mNumPalettes)
    {
      Debug.LogWarning("Tried to change a palette to a skin we don't have");
    }
    else
    {
      // Offset is (palettes - 1 - skin) * colours, so skin 0 reads the last block; with 3 palettes
      // of 4 colours, skin 0 starts at 8 and skin 2 at 0.
      for(int index = 0; index < mSpriteColors.Length; ++index)
        SwapColor(Utility.RoundToInt(mSpriteColors[index].r * byte.MaxValue), mSpriteColorsAlt[Utility.RoundToInt((float) ((mNumPalettes - 1) * mColorsInPalette - skin * mColorsInPalette)) + index]);
      // Apply uploads all the SetPixel writes at once.
      mColorSwapTex.Apply();
    }
  }

  /// <summary>
  /// Writes only the CPU copy; the change shows after mColorSwapTex.Apply().
  /// </summary>
  public void SwapColor(int index, Color color) => mColorSwapTex.SetPixel(index, 0, color);

  private void InitColorSwapTex()
  {
    // Starts fully transparent and is stored in the field at the end.
    Texture2D mColorSwapTex = new Texture2D(256, 1, TextureFormat.RGBA32, false, false)
    {
      filterMode = FilterMode.Point
    };
    for(int x = 0; x < mColorSwapTex.width; ++x)
      mColorSwapTex.SetPixel(x, 0, new Color(0.0f, 0.0f, 0.0f, 0.0f));
    mColorSwapTex.Apply();
    // Cast to UnityEngine.Object so Unity's null check also treats a destroyed renderer as
    // missing.
    if((Object) mSpriteRenderer != (Object) null)
      mSpriteRenderer.material.SetTexture("_SwapTex", mColorSwapTex);
    else
      mUiImage.material.SetTexture("_SwapTex", mColorSwapTex);
    this.mColorSwapTex = mColorSwapTex;
  }

  private List<int> RedColorValues = new List<int>();
}
