/*
 * Shows a character portrait as stacked UI Image layers. SetCharacter chooses the path. Enemies
 * and custom portraits get one sprite through SetImage, which disables the other layers. Other
 * characters have each layer's sprite looked up by their customization id in DynamicDataManager's
 * portrait table. The hair and aging layers are then toggled by the hat and by age. FadeInPortrait
 * sets the group alpha straight to 1.
 */
using System.Collections;
using System.Collections.Generic;
using TinyTween;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Experimental.Rendering.Universal;

public class TioPortraits : MonoBehaviour
{
    [SerializeField] private Image Background;
    [SerializeField] private Image Face;
    [SerializeField] private Image Aging;
    [SerializeField] private Image Eyes;
    [SerializeField] private Image Scars;
    [SerializeField] private Image Tattoos;
    [SerializeField] private Image Eyebrows;
    [SerializeField] private Image Hair;
    [SerializeField] private Image Apparel;
    [SerializeField] private Image FacialHair;
    [SerializeField] private Image ApparelTop;
    [SerializeField] private CanvasGroup Group;

    public void Awake()
    {
    }

    public void SetImage(Sprite image)
    {
        // Face's enabled state is left unchanged and only its sprite is overridden; a later
        // non-custom SetCharacter re-enables the other layers.
        Background.enabled = false;
        Face.overrideSprite = image;
        Aging.enabled = false;
        Eyes.enabled = false;
        Scars.enabled = false;
        Tattoos.enabled = false;
        Eyebrows.enabled = false;
        Hair.enabled = false;
        Apparel.enabled = false;
        FacialHair.enabled = false;
        ApparelTop.enabled = false;
    }

    public void FadeInPortrait()
    {
        Group.alpha = 1;
    }

    /// <summary>
    /// Tweens the group alpha linearly from 0 to 1 over 0.65 seconds, one step per frame.
    /// </summary>
    private IEnumerator _fadeIn()
    {
        var fader = new FloatTween();
        fader.Start(0, 1, 0.65f, ScaleFuncs.Linear);
        while (fader.State == TweenState.Running)
        {
            fader.Update(Time.deltaTime);
            Group.alpha = fader.CurrentValue;
            yield return null;
        }
    }

    public void SetCharacter(BaseClass character)
    {
        // A null character logs a warning and renders the first roster member instead. Execution
        // then continues, but with character still null the later branches do nothing, so that
        // recursive result stays.
        if (character == null)
        {
            Debug.LogWarning("Need to figure out what to do for a council member that doesn't have a BaseClass associated with it");
            if(GuildManager.Instance.GetRoster()[0] != null)
                SetCharacter(GuildManager.Instance.GetRoster()[0]);
        }

        // Enemies use their own PortraitImage as a single sprite.
        if (character is BaseEnemy)
        {
            SetImage(character.PortraitImage);
            return;
        }

        if (character != null)
        {
            // An unknown face type id is reset first so the indexer below looks up the reset id.
            if (!DynamicDataManager.Instance.PortraitCustomizationImages.ContainsKey(character.PortraitFaceTypeId))
            {
                character.ResetDefaultPortrait();
            }

            PortraitDataObject portraitContentTypeSettings =
                DynamicDataManager.Instance.PortraitCustomizationImages[character.PortraitFaceTypeId];

            if (portraitContentTypeSettings.IsCustom)
            {
                // A custom portrait uses the background entry keyed by the settings' own Id as the
                // whole picture.
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Backgrounds]
                        [portraitContentTypeSettings.Id] != null)
                    SetImage(portraitContentTypeSettings.Images[PortraitLayerEnum.Backgrounds]
                        [portraitContentTypeSettings.Id].SpriteImage);
            }
            else
            {
                // All layers are re-enabled because an earlier SetImage may have disabled them.
                Background.enabled = true;
                Face.enabled = true;
                Aging.enabled = true;
                Eyes.enabled = true;
                Scars.enabled = true;
                Tattoos.enabled = true;
                Eyebrows.enabled = true;
                Hair.enabled = true;
                Apparel.enabled = true;
                FacialHair.enabled = true;
                ApparelTop.enabled = true;
                
                // A failed lookup leaves that layer's previous sprite in place.
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Backgrounds].TryGetValue(character.PortraitCustomizations[PortraitLayerEnum.Backgrounds], out XmlPortraitContent backgroundImage))
                {
                    Background.overrideSprite = backgroundImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Face].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Face], out XmlPortraitContent faceImage))
                {
                    Face.overrideSprite = faceImage.SpriteImage;
                }
                // The aging layer is looked up with the Face customization value.
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Aging].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Face], out XmlPortraitContent agingImage))
                {
                    Aging.overrideSprite = agingImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Eyes].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Eyes], out XmlPortraitContent eyesImage))
                {
                    Eyes.overrideSprite = eyesImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Scars].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Scars], out XmlPortraitContent scarsImage))
                {
                    Scars.overrideSprite = scarsImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Tattoos].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Tattoos], out XmlPortraitContent tattoosImage))
                {
                    Tattoos.overrideSprite = tattoosImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Eyebrows].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Eyebrows], out XmlPortraitContent eyebrowsImage))
                {
                    Eyebrows.overrideSprite = eyebrowsImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Hair].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Hair], out XmlPortraitContent hairImage))
                {
                    Hair.overrideSprite = hairImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.Apparel].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.Apparel], out XmlPortraitContent apparelImage))
                {
                    Apparel.overrideSprite = apparelImage.SpriteImage;
                }
                if (portraitContentTypeSettings.Images[PortraitLayerEnum.FacialHair].TryGetValue(
                        character.PortraitCustomizations[PortraitLayerEnum.FacialHair],
                        out XmlPortraitContent facialHairImage))
                {
                    FacialHair.overrideSprite = facialHairImage.SpriteImage;
                }
                else
                {
                    // An unknown facial hair id is replaced by "empty" and written back to the
                    // character, so the next call finds it.
                    character.PortraitCustomizations[PortraitLayerEnum.FacialHair] = "empty";
                    FacialHair.overrideSprite =
                        portraitContentTypeSettings.Images[PortraitLayerEnum.FacialHair]["empty"]
                            .SpriteImage;
                }

                // The top layer is shown only if an entry's Id equals the apparel customization;
                // apparel "3" shows the top with Id "3".
                ApparelTop.enabled = false;
                foreach (var topImage in portraitContentTypeSettings.Images[PortraitLayerEnum.ApparelTop].Values)
                {
                    if (topImage.Id ==
                        (
                            character.PortraitCustomizations[PortraitLayerEnum.Apparel]).ToString()
                    )
                    {
                        ApparelTop.enabled = true;
                        ApparelTop.overrideSprite = topImage.SpriteImage;
                        break;
                    }
                }

                //If the hair is visible...hide it because it overlaps the hat
                Hair.gameObject.SetActive(!ApparelTop.enabled || ApparelTop.overrideSprite.name == "empty");
                // The aging layer is shown only at age 50 or older.
                Aging.gameObject.SetActive(character.CharacterInfo.GetAge() >= 50);
            }
        }
    }
}
